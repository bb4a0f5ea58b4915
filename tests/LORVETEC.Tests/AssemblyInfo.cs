// Windows Forms under Mono is not safe to drive from several test classes at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
