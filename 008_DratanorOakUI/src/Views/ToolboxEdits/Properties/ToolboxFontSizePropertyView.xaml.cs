using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The toolboxes' font size field (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxFontSizePropertyVM"/>).
    /// </summary>
    public partial class ToolboxFontSizePropertyView : UserControl
    {
        public ToolboxFontSizePropertyView()
        {
            InitializeComponent();
        }
    }
}
