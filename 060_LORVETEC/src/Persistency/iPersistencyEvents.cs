/*
 * Notification hooks around load, save and delete; BeforeDelete takes bCancel by reference, so the
 * implementer can change the caller's flag.
 */
namespace LORVETEC.Persistency
{
    /// <summary>
    /// persistency notification interface
    /// </summary>
    public interface iPersistencyEvents
    {
        void AfterLoad();
        void BeforeSave();
        void AfterSave();
        void BeforeDelete(ref bool bCancel);
        void AfterDelete();
    }
}
