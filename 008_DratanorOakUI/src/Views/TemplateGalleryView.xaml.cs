/*
 * Event argument types for the gallery's insert and preview routed events, each carrying the
 * TemplateVM the event concerns.
 */
using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.UI.ViewModels;


namespace Dratanor.Oak.UI.Views
{
   public sealed class InsertTemplateRoutedEventArgs : RoutedEventArgs
   {

      public InsertTemplateRoutedEventArgs(RoutedEvent routedEvent, object source, TemplateVM viewModel)
         : base(routedEvent, source)
      {
         // A null view model is rejected at construction, so handlers can read ViewModel without a
         // null check.
         this.ViewModel = viewModel
                          ?? throw new System.ArgumentNullException(nameof(viewModel));
      }

      public TemplateVM ViewModel { get; }

   }

   public sealed class PreviewTemplateRoutedEventArgs : RoutedEventArgs
   {

      public PreviewTemplateRoutedEventArgs(RoutedEvent routedEvent, object source, TemplateVM viewModel)
         : base(routedEvent, source)
      {
         // Same null rule as for the insert arguments.
         this.ViewModel = viewModel
                          ?? throw new System.ArgumentNullException(nameof(viewModel));
      }

      public TemplateVM ViewModel { get; }

   }
}
