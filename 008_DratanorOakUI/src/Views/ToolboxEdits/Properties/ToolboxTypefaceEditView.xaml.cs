using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The toolboxes' typeface editor (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxTypefaceEditVM"/>), shown by its drop-down (<see cref="PropertyEdits.FontPropertyEditView"/>).
    /// </summary>
    public partial class ToolboxTypefaceEditView : UserControl
    {
        public ToolboxTypefaceEditView()
        {
            InitializeComponent();
        }
    }
}
