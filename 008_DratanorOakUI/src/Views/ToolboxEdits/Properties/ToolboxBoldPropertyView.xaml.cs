using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The cell toolbox's bold toggle (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxBoldPropertyVM"/>).
    /// </summary>
    public partial class ToolboxBoldPropertyView : UserControl
    {
        public ToolboxBoldPropertyView()
        {
            InitializeComponent();
        }
    }
}
