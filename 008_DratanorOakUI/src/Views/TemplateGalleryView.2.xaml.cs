/*
 * Defines four bubbling routed events owned by TemplateGalleryView and forwards each one, when
 * raised by elements inside the view, to the ITemplateGalleryController held in the DataContext.
 * The static constructor registers the events once per type, and each instance constructor
 * attaches a handler for all four on itself. Each handler marks the event handled, so it stops
 * bubbling above this view, then calls the matching controller method with the event's view model
 * or filter adjustment. If the DataContext is not an ITemplateGalleryController, the call is
 * skipped but the event is still marked handled.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.UI.ViewModels;


namespace Dratanor.Oak.UI.Views
{
   public partial class TemplateGalleryView : UserControl
   {

      public static readonly RoutedEvent CancelPreviewTemplateEvent;

      public static readonly RoutedEvent InsertTemplateEvent;

      public static readonly RoutedEvent PreviewTemplateEvent;

      public static readonly RoutedEvent UpdateFilterEvent;


      /// <summary>
      /// Registration must run only once per owner type, because RegisterRoutedEvent rejects a
      /// second event with the same name and owner, so it lives in the static constructor.
      /// </summary>
      static TemplateGalleryView()
      {
         PreviewTemplateEvent
            = EventManager.RegisterRoutedEvent("PreviewTemplate", RoutingStrategy.Bubble, typeof(PreviewTemplateRoutedEventHandler),
                                               typeof(TemplateGalleryView));

         CancelPreviewTemplateEvent
            = EventManager.RegisterRoutedEvent("CancelPreviewTemplate", RoutingStrategy.Bubble, typeof(CancelPreviewTemplateRoutedEventHandler),
                                               typeof(TemplateGalleryView));

         InsertTemplateEvent
            = EventManager.RegisterRoutedEvent("InsertTemplate", RoutingStrategy.Bubble, typeof(InsertTemplateRoutedEventHandler),
                                               typeof(TemplateGalleryView));

         UpdateFilterEvent
            = EventManager.RegisterRoutedEvent("UpdateFilter", RoutingStrategy.Bubble, typeof(UpdateFilterRoutedEventHandler),
                                               typeof(TemplateGalleryView));
      }

      public TemplateGalleryView()
      {
         this.InitializeComponent();

         // Handlers are attached on the view itself, so they only see events raised on this view
         // or its descendants as they bubble upward.
         this.AddHandler(TemplateGalleryView.PreviewTemplateEvent, new PreviewTemplateRoutedEventHandler(this.OnPreviewTemplateEvent));
         this.AddHandler(TemplateGalleryView.CancelPreviewTemplateEvent, new CancelPreviewTemplateRoutedEventHandler(this.OnCancelPreviewTemplateEvent));
         this.AddHandler(TemplateGalleryView.InsertTemplateEvent, new InsertTemplateRoutedEventHandler(this.OnInsertTemplateEvent));
         this.AddHandler(TemplateGalleryView.UpdateFilterEvent, new UpdateFilterRoutedEventHandler(this.OnUpdateFilterEvent));
      }

      private void OnCancelPreviewTemplateEvent(object sender, RoutedEventArgs args)
      {
         // Handled is set before the controller lookup, so the event stops here even when no
         // controller is present.
         args.Handled = true;

         (this.DataContext as ITemplateGalleryController)?.CancelPreviewTemplate();
      }

      private void OnInsertTemplateEvent(object sender, InsertTemplateRoutedEventArgs args)
      {
         args.Handled = true;

         (this.DataContext as ITemplateGalleryController)?.InsertTemplate(args.ViewModel);
      }

      private void OnPreviewTemplateEvent(object sender,
                                          PreviewTemplateRoutedEventArgs args)
      {
         args.Handled = true;

         (this.DataContext as ITemplateGalleryController)?.PreviewTemplate(args.ViewModel);
      }

      private void OnUpdateFilterEvent(object sender, UpdateFilterRoutedEventArgs args)
      {
         args.Handled = true;

         (this.DataContext as ITemplateGalleryController)?.UpdateFilter(args.Adjustment);
      }

   }
}
