namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of <see cref="ViewModels.DataTableEditor2VM"/> (the project finds a view model's view by
    /// its name): the data sheet editor's page.
    /// </summary>
    public sealed class DataTableEditor2View : DataTableEditorView
    {
    }
}
