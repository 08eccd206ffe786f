using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The chart toolbox's menu of auxiliaries to add (<see cref="ViewModels.ToolboxEdits.Properties.AddAuxiliaryButtonVM"/>).
    /// </summary>
    public partial class AddAuxiliaryButtonView : UserControl
    {
        public AddAuxiliaryButtonView()
        {
            InitializeComponent();
        }
    }
}
