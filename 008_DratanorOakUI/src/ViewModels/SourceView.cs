/*
 * Two views of a source: its structure or its data source.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public enum SourceView
    {
        Structure,
        DataSource
    }
}
