/*
 * Code-behind only: the constructor loads this control's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    public partial class AbstractIconsView : UserControl
    {
        public AbstractIconsView()
        {
            InitializeComponent();
        }
    }
}
