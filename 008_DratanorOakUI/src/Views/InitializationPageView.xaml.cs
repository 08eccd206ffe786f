/*
 * Code-behind for the initialization page; the constructor just loads the XAML, where layout and
 * bindings are defined.
 */
using Dratanor.Oak.UI.ViewModels;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    public partial class InitializationPageView : UserControl
    {
        public InitializationPageView( )
            : base( )
        {
            InitializeComponent( );
        }
    }
}
