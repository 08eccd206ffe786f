using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The cell toolbox's italic toggle (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxItalicPropertyVM"/>).
    /// </summary>
    public partial class ToolboxItalicPropertyView : UserControl
    {
        public ToolboxItalicPropertyView()
        {
            InitializeComponent();
        }
    }
}
