using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The cell toolbox's list of text alignments (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxTextAlignmentPropertyVM"/>).
    /// </summary>
    public partial class ToolboxTextAlignmentPropertyView : UserControl
    {
        public ToolboxTextAlignmentPropertyView()
        {
            InitializeComponent();
        }
    }
}
