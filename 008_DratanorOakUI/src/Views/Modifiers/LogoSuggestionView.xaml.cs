/*
 * Code-behind for the logo suggestion view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.Modifiers
{
    public partial class LogoSuggestionView : UserControl
    {
        public LogoSuggestionView()
        {
            InitializeComponent();
        }
    }
}
