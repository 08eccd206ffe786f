/*
 * Code-behind for a WPF user control whose content is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.PropertyEdits
{
    public partial class OptionPropertyEditView : UserControl
    {
        public OptionPropertyEditView()
        {
            // Builds the XAML-declared content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
