using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// A number format button (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxNumberFormatToggleButtonVM"/>), pressed while its format is the labels'.
    /// </summary>
    public partial class ToolboxNumberFormatToggleButtonView : UserControl
    {
        public ToolboxNumberFormatToggleButtonView()
        {
            InitializeComponent();
        }
    }
}
