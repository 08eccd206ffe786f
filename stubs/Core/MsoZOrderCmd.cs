// Stand-in for Microsoft.Office.Core.MsoZOrderCmd, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the values the add-in uses.

namespace Microsoft.Office.Core
{
    public enum MsoZOrderCmd
    {
        msoBringToFront = 0,
        msoSendToBack = 1,
        msoBringForward = 2,
        msoSendBackward = 3,
        msoBringInFrontOfText = 4,
        msoSendBehindText = 5
    }
}
