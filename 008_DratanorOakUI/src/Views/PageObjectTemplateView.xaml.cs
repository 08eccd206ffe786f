/*
 * Constructs a user control and loads its XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    public partial class PageObjectTemplateView : UserControl
    {
        public PageObjectTemplateView()
        {
            InitializeComponent();
        }
    }
}
