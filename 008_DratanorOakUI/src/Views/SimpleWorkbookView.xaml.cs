/*
 * Code-behind for the simple workbook view; its constructor only calls InitializeComponent, so the
 * layout and bindings are declared entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.Core;

namespace Dratanor.Oak.UI.Views
{
   using Dratanor.Foundation;
   using Grunt;

   /// <summary>Interaction logic for SimpleWorkbookView.xaml</summary>
   public partial class SimpleWorkbookView : UserControl
   {
      public SimpleWorkbookView()
              : base()
      {
         InitializeComponent();
      }
   }
}
