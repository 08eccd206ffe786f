using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of GruntSettingsVM, the settings screen.
    /// </summary>
    public partial class GruntSettingsView : UserControl
    {
        public GruntSettingsView()
        {
            InitializeComponent();
        }
    }
}
