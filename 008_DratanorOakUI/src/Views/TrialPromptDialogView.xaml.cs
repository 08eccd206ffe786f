using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of TrialPromptDialogVM, the trial prompt.
    /// </summary>
    public partial class TrialPromptDialogView : UserControl
    {
        public TrialPromptDialogView()
        {
            InitializeComponent();
        }
    }
}
