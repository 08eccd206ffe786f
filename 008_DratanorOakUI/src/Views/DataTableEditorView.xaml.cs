using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The data sheet editor's page: its grid starts with the editor's selected cells selected and
    /// hands the editor its selection as it changes.
    /// </summary>
    public partial class DataTableEditorView : UserControl
    {
        public DataTableEditorView()
        {
            InitializeComponent();
            Loaded += (_, _) =>
            {
                if (DataContext is DataTableEditorVM editor)
                {
                    Sheet.Select(editor.SelectedCells);
                }
            };
            Sheet.SelectedCellsChanged += (_, _) =>
            {
                if (DataContext is DataTableEditorVM editor)
                {
                    editor.SelectedCells = Sheet.SelectedCells.ToImmutableArray();
                }
            };
        }
    }
}
