using System.Windows.Controls;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Interaction logic for Spinner.xaml
    /// </summary>
    public partial class Spinner : UserControl
    {
        /// <summary>
        /// No logic in code; everything shown comes from the XAML.
        /// </summary>
        public Spinner()
        {
            InitializeComponent();
        }
    }
}
