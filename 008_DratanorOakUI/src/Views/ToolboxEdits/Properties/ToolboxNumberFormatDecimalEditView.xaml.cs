using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The buttons for one decimal more or one less (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxNumberFormatDecimalEditVM"/>).
    /// </summary>
    public partial class ToolboxNumberFormatDecimalEditView : UserControl
    {
        public ToolboxNumberFormatDecimalEditView()
        {
            InitializeComponent();
        }
    }
}
