using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of TrialUpgradeLicenseDialogVM, the licence prompt of the "need Pro licence" buttons.
    /// </summary>
    public partial class TrialUpgradeLicenseDialogView : UserControl
    {
        public TrialUpgradeLicenseDialogView()
        {
            InitializeComponent();
        }
    }
}
