/*
 * Code-behind for the Excel workbook selection page; construction only loads the XAML, which
 * defines the layout and bindings.
 */
namespace Dratanor.Oak.UI.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SelectExcelWorkbookPageView.xaml
    /// </summary>
    public partial class SelectExcelWorkbookPageView : UserControl
    {
        public SelectExcelWorkbookPageView()
        {
            InitializeComponent();
        }
    }
}
