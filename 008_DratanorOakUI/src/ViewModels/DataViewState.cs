/*
 * States a data view can show, from none and static through fetching and new data to a missing
 * source.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum DataViewState
    {
        None,
        StaticConnection,
        UpToDate,
        Fetching,
        NewDataAvailable,
        SourceNotFound,
    }
}
