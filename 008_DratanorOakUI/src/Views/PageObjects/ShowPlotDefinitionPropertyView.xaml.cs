/*
 * Constructs a user control and loads its content from the paired XAML markup via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.PageObjects
{
    public partial class ShowPlotDefinitionPropertyView : UserControl
    {
        public ShowPlotDefinitionPropertyView()
        {
            InitializeComponent();
        }
    }
}
