using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The chart toolbox's toggle of its series direction (<see cref="ViewModels.ToolboxEdits.Properties.TransposeDataToggleVM"/>).
    /// </summary>
    public partial class TransposeDataToggleView : UserControl
    {
        public TransposeDataToggleView()
        {
            InitializeComponent();
        }
    }
}
