// Stand-in for the Windows Update Agent COM type library (WUApiLib), which no package serves and
// which COM activation could not reach on this host anyway. It holds only the types and members
// that the library calls; nothing implements them, so the wrappers' own error paths handle the
// failed activation.
using System;
using System.Collections;

namespace WUApiLib
{
    public enum ServerSelection
    {
        ssManagedServer = 1,
        ssOthers = 3
    }

    public enum AddServiceFlag
    {
        asfAllowOnlineRegistration = 2
    }

    public enum UpdateServiceRegistrationState
    {
        usrsRegistered = 3
    }

    public interface IUpdateSession
    {
        IUpdateSearcher CreateUpdateSearcher();
    }

    public interface IUpdateSearcher
    {
        bool Online { get; set; }

        ServerSelection ServerSelection { get; set; }

        string ServiceID { get; set; }

        bool IncludePotentiallySupersededUpdates { get; set; }

        ISearchResult Search(string criteria);

        int GetTotalHistoryCount();

        IUpdateHistoryEntryCollection QueryHistory(int startIndex, int count);
    }

    public interface ISearchResult
    {
        IUpdateCollection Updates { get; }
    }

    public interface IUpdateCollection : IEnumerable
    {
    }

    public interface IUpdate
    {
        string Title { get; }

        IUpdateIdentity Identity { get; }

        StringCollection KBArticleIDs { get; }

        StringCollection SecurityBulletinIDs { get; }

        StringCollection SupersededUpdateIDs { get; }
    }

    public interface IUpdateIdentity
    {
        string UpdateID { get; }
    }

    public interface StringCollection : IEnumerable
    {
    }

    public interface IUpdateHistoryEntry
    {
        DateTime Date { get; }
    }

    public interface IUpdateHistoryEntryCollection : IEnumerable
    {
    }

    public interface IUpdateServiceManager
    {
        IUpdateServiceCollection Services { get; }

        void RemoveService(string serviceID);
    }

    public interface IUpdateServiceManager2 : IUpdateServiceManager
    {
        IUpdateServiceRegistration AddService2(string serviceID, int flags, string authorizationCabPath);
    }

    public interface UpdateServiceManager : IUpdateServiceManager2
    {
    }

    public interface IUpdateServiceCollection : IEnumerable
    {
    }

    public interface IUpdateService
    {
        string ServiceID { get; }
    }

    public interface IUpdateServiceRegistration
    {
        UpdateServiceRegistrationState RegistrationState { get; }
    }

    public interface IWindowsUpdateAgentInfo
    {
        object GetInfo(object varInfoIdentifier);
    }
}
