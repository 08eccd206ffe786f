using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The list of magnitudes (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxNumberFormatMagnitudeEditVM"/>).
    /// </summary>
    public partial class ToolboxNumberFormatMagnitudeEditView : UserControl
    {
        public ToolboxNumberFormatMagnitudeEditView()
        {
            InitializeComponent();
        }
    }
}
