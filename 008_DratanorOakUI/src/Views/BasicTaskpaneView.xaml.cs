using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The page of BasicTaskpaneVM, the overlay's task pane.
    /// </summary>
    public partial class BasicTaskpaneView : UserControl
    {
        public BasicTaskpaneView()
        {
            InitializeComponent();
        }
    }
}
