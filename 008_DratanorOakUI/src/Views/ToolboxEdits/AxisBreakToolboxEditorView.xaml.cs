/*
 * Code-behind for a WPF user control whose constructor builds the visual tree from the paired
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits
{
    /// <summary>
    /// Interaction logic for AxisBreakToolboxEditorView.xaml
    /// </summary>
    public partial class AxisBreakToolboxEditorView : UserControl
    {
        public AxisBreakToolboxEditorView()
        {
            // Named elements declared in the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
