/*
 * Code-behind that only loads the XAML layout of the async status control.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
   public partial class AsyncStatusView : UserControl
   {
      public AsyncStatusView( )
         : base( )
      {
         InitializeComponent( );
      }
   }
}
