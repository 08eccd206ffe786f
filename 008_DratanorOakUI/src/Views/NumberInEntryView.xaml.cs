namespace Dratanor.Oak.UI.Views
{
    using System.Windows.Controls;


    /// <summary>
    /// Interaction logic for NumberInEntryView.xaml
    /// </summary>
    public partial class NumberInEntryView : UserControl
    {
        public NumberInEntryView()
        {
            // Builds the controls declared in the XAML before anything uses them.
            InitializeComponent();
        }
    }
}
