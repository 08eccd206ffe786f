using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of FeedbackVM, the feedback form.
    /// </summary>
    public partial class FeedbackView : UserControl
    {
        public FeedbackView()
        {
            InitializeComponent();
        }
    }
}
