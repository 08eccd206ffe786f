/*
 * Code-behind for a WPF user control whose only logic is loading its XAML-defined content when the
 * control is constructed.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    ///     Interaction logic for PositionDropPoint.xaml
    /// </summary>
    public partial class PositionDropPoint : UserControl
    {
        public PositionDropPoint()
        {
            InitializeComponent();
        }
    }
}
