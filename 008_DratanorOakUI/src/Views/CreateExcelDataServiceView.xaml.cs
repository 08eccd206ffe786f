/*
 * Constructs a user control whose content comes from its XAML markup, which InitializeComponent
 * loads.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    public partial class CreateExcelDataServiceView : UserControl
    {
        public CreateExcelDataServiceView()
        {
            InitializeComponent();
        }
    }
}
