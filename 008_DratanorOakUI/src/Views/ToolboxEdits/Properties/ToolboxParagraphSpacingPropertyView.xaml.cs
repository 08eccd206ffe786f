using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The cell toolbox's paragraph spacing field (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxParagraphSpacingPropertyVM"/>).
    /// </summary>
    public partial class ToolboxParagraphSpacingPropertyView : UserControl
    {
        public ToolboxParagraphSpacingPropertyView()
        {
            InitializeComponent();
        }
    }
}
