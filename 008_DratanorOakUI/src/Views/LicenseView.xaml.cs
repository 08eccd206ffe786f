using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of LicenseVM, the settings screen's licence page.
    /// </summary>
    public partial class LicenseView : UserControl
    {
        public LicenseView()
        {
            InitializeComponent();
        }
    }
}
