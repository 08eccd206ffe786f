using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The toolbox toggles (<see cref="ViewModels.ToolboxEdits.Properties.FloaterToggleVM{TPageObjectResult}"/> and <see cref="ViewModels.ToolboxEdits.Properties.FloaterToggleVM"/>): axes, legend, smooth lines and labels, a button pressed while its feature shows.
    /// </summary>
    public partial class FloaterToggleView : UserControl
    {
        public FloaterToggleView()
        {
            InitializeComponent();
        }
    }
}
