// Stand-in for Extensibility.IDTExtensibility2, ext_ConnectMode and ext_DisconnectMode, from the Office add-in
// interop assembly (Extensibility.dll): the interface through which an Office host connects a COM add-in.
// No registry serves it; only what the add-in implements is declared.

using System;

namespace Extensibility
{
    public enum ext_ConnectMode
    {
    }

    public enum ext_DisconnectMode
    {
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
