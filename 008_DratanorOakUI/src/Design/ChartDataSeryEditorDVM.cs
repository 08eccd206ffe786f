/*
 * Exposes one read-only Name that always returns the literal "Series name".
 */
namespace Dratanor.Oak.UI.Design
{
    class ChartDataSeryEditorDVM
    {
        public string Name => "Series name";
    }
}
