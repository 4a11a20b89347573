// Stands in for Extensibility's IDTExtensibility2, through which Outlook loads an add-in.
using System;

namespace Extensibility
{
    /// <summary>
    /// Lacks the real enum's other modes, such as ext_cm_External and ext_cm_CommandLine.
    /// </summary>
    public enum ext_ConnectMode
    {
        ext_cm_AfterStartup,
        ext_cm_Startup
    }

    public enum ext_DisconnectMode
    {
        ext_dm_HostShutdown,
        ext_dm_UserClosed
    }

    public interface IDTExtensibility2
    {
        void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
        void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
        void OnAddInsUpdate(ref Array custom);
        void OnStartupComplete(ref Array custom);
        void OnBeginShutdown(ref Array custom);
    }
}
