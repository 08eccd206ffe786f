using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The list of number format presets (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxNumberFormatPresetSelectorVM"/>), each with its preview.
    /// </summary>
    public partial class ToolboxNumberFormatPresetSelectorView : UserControl
    {
        public ToolboxNumberFormatPresetSelectorView()
        {
            InitializeComponent();
        }
    }
}
