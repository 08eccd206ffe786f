using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of DownloadCenterVM, the settings screen's download center.
    /// </summary>
    public partial class DownloadCenterView : UserControl
    {
        public DownloadCenterView()
        {
            InitializeComponent();
        }
    }
}
