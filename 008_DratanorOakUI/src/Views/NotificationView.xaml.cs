/*
 * Code-behind only: InitializeComponent loads the view's XAML markup.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    public partial class NotificationView : UserControl
    {
        public NotificationView()
        {
            InitializeComponent();
        }
    }
}
