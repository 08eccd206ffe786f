/*
 * Code-behind for the Excel range selection page; it only loads its XAML, which holds the whole
 * layout.
 */
namespace Dratanor.Oak.UI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SelectExcelRangePageView.xaml
    /// </summary>
    public partial class SelectExcelRangePageView : UserControl
    {
        public SelectExcelRangePageView()
        {
            InitializeComponent();
        }
    }
}
