/*
 * Constructs a user control whose layout is loaded from its XAML markup by InitializeComponent.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.PageObjects
{
    public partial class PlotDefinitionWrapperEditorView : UserControl
    {
        public PlotDefinitionWrapperEditorView()
        {
            InitializeComponent();
        }
    }
}
