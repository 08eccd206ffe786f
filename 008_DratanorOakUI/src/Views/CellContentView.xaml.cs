/*
 * Declares the Accept or Cancel outcome of a cell content edit, and a control with a routed event
 * that carries that outcome; nothing in this file raises the event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
   public enum CellContentUpdate
   {
      Accept,
      Cancel,
   }

   /// <summary>
   /// Interaction logic for CellContentView.xaml
   /// </summary>
   public partial class CellContentView : UserControl
   {
      public CellContentView()
         : base( )
      {
         InitializeComponent();
      }

      /// <summary>
      /// Direct routing means only handlers attached to this control itself receive the event, not
      /// handlers on its ancestors.
      /// </summary>
      public static readonly RoutedEvent UpdateCellContentEvent = EventManager.RegisterRoutedEvent( "UpdateCellContent", RoutingStrategy.Direct,
              typeof( RoutedEventHandler<CellContentUpdate> ), typeof( CellContentView ) );

      public event RoutedEventHandler<CellContentUpdate> UpdateCellContent
      {
         add { AddHandler( UpdateCellContentEvent, value, false ); }
         remove { RemoveHandler( UpdateCellContentEvent, value ); }
      }
   }
}
