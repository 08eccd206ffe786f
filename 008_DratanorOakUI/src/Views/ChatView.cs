/*
 * Chat control that, when handed an automated update source, puts an "Auto Update" menu item
 * styled as a button at the front of its header menu. Clicking that item only moves keyboard focus
 * to the input box. The insertion is queued on the control's dispatcher, so it runs on the UI
 * thread even when the source is attached from another thread.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.Core;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace Dratanor.Oak.UI.Views
{
   using System.Windows.Controls.Primitives;

   public interface IChatView
   {
      void AttachAutoUpdateSource( AutomatedUpdateSource automatedUpdateSource );
   }

   /// <summary>
   /// Interaction logic for ChatView.xaml
   /// </summary>
   public partial class ChatView : UserControl, IChatView
   {

      public ChatView()
         : base( )
      {
         InitializeComponent();
      }

      public void AttachAutoUpdateSource( AutomatedUpdateSource source )
      {
          // Passing null adds nothing.
          if (source == null)
          {
              return;
          }
          Dispatcher.InvokeAsync( ( ) =>
         {
            var button = new MenuItem( ).FormatAsButton( );
            button.Header = "Auto Update";
            button.Click += ( sender, args ) =>
            {
               this.InputText.Focus( );
            };
            Header.Items.Insert( 0, button );
         } );
      }
   }
}
