/*
 * Preview page that turns its XAML-wired handlers into gallery-level routed events. Cancelling
 * raises the cancel-preview event. Inserting raises the insert event with the template taken from
 * the bound TemplatePreviewPageVM.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Views
{
   /// <summary>
   /// Interaction logic for TemplatePreviewPageView.xaml
   /// </summary>
   public partial class TemplatePreviewPageView : UserControl
   {
      public TemplatePreviewPageView()
         : base()
      {
         this.InitializeComponent();
      }

      void OnCancelPreviewTemplate( object sender, RoutedEventArgs e )
      {
         this.RaiseEvent( new RoutedEventArgs( TemplateGalleryView.CancelPreviewTemplateEvent, this ) );
      }

      void OnInsertTemplate( object sender, RoutedEventArgs e )
      {
         var vm = this.DataContext as TemplatePreviewPageVM;
         // Without that view model there is no template to send, so the insert request is ignored.
         if( vm == null )
            return;

         this.RaiseEvent( new InsertTemplateRoutedEventArgs( TemplateGalleryView.InsertTemplateEvent, this, vm.Template ) );
      }
   }
}
