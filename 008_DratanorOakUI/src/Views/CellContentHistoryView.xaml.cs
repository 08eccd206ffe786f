/*
 * Code-behind for the cell content history control; the constructor only calls
 * InitializeComponent, so layout and bindings all live in the XAML.
 */
using System.Windows.Controls;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Views
{
   /// <summary>
   /// Interaction logic for CellContentHistoryView.xaml
   /// </summary>
   public partial class CellContentHistoryView : UserControl
   {
      public CellContentHistoryView()
         : base( )
      {
         InitializeComponent();
      }
   }
}
