using System.Windows.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// The page of ExportDialogVM, the export dialog.
    /// </summary>
    public partial class ExportDialogView : UserControl
    {
        public ExportDialogView()
        {
            InitializeComponent();
        }
    }
}
