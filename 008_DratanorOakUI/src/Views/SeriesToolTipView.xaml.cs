/*
 * Code-behind for the series tooltip content; construction only loads the XAML layout, so what it
 * shows comes from bindings there.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
   /// <summary>
   /// Interaction logic for SeriesToolTipView.xaml
   /// </summary>
   public partial class SeriesToolTipView : UserControl
   {
      public SeriesToolTipView()
         : base()
      {
         this.InitializeComponent();
      }
   }
}
