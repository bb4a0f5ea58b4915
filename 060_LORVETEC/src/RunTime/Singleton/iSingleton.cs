using System;

namespace LORVETEC.RunTime.Singleton
{
    /// <summary>
    /// generic Singleton Interface that returns a single instance (named 'SingletonInstance) of the 'T Type
    /// </summary>
    /// <typeparam name="T">singleton type</typeparam>
    public interface iSingleton<T> where T : class, new()
    {
        /// <summary>
        /// singleton instance
        /// </summary>
        T SingletonInstance { get; }
    }
}
