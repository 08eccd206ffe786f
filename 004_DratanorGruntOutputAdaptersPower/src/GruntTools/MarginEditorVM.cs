/*
 * Exposes the four text margins of the current selection to a margin editor. The view model caches
 * a nullable Thickness from the margin service: null means no text frames are selected, and each
 * side then shows the service's horizontal or vertical default. The cache is refreshed in two
 * cases: when the service raises MarginsChanged, and after every setter writes through to the
 * service. Either refresh notifies all five bound properties.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.MVVM;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   /// <summary>
   /// The margin control's view model: the four text margins of the selected text frames, in
   /// points, read again on each selection change and written to every selected frame when set.
   /// With no text frame selected, the sides read the defaults and HasTextFrames is false.
   /// </summary>
   public sealed class MarginEditorVM : ViewModelBase, IViewable, IDisposable
   {
      private readonly IMarginEditService _marginEditService;
      private EventListener _listener;
      /// <summary>
      /// Null whenever the service reports no margin; HasTextFrames reads this directly.
      /// </summary>
      private Thickness? _margin;

      public MarginEditorVM(IMarginEditService marginEditService)
      {
         _marginEditService = marginEditService ?? throw new ArgumentNullException(nameof(marginEditService));
         _margin = _marginEditService.GetMargin();
         // Without this subscription the cache would stay at its first value when the selection
         // changes.
         _listener.SubscribeWeak<IMarginEditService, DataEventArgs<Thickness?>>(_marginEditService.MarginsChanged, OnMarginsChanged);
      }

      public double Bottom
      {
         // Top and Bottom fall back to VerticalDefault, and Left and Right to HorizontalDefault.
         get => _margin?.Bottom ?? _marginEditService.VerticalDefault;
         set
         {
            // The value is narrowed to float, and the cache is then re-read so the getters show
            // what the service now reports, not the raw input.
            _marginEditService.SetBottomMargin((float)value);
            Refresh();
         }
      }

      public bool HasTextFrames => _margin.HasValue;

      public double Left
      {
         get => _margin?.Left ?? _marginEditService.HorizontalDefault;
         set
         {
            _marginEditService.SetLeftMargin((float)value);
            Refresh();
         }
      }

      public double Right
      {
         get => _margin?.Right ?? _marginEditService.HorizontalDefault;
         set
         {
            _marginEditService.SetRightMargin((float)value);
            Refresh();
         }
      }

      public double Top
      {
         get => _margin?.Top ?? _marginEditService.VerticalDefault;
         set
         {
            _marginEditService.SetTopMargin((float)value);
            Refresh();
         }
      }

      public void Dispose()
      {
         // Unsubscribes first, then disposes the service if it is disposable, so this view model
         // ends the service's life as well.
         _listener.Unsubscribe<IMarginEditService, DataEventArgs<Thickness?>>(_marginEditService.MarginsChanged, OnMarginsChanged);
         (_marginEditService as IDisposable)?.Dispose();
      }

      private void OnMarginsChanged(IMarginEditService sender, DataEventArgs<Thickness?> args)
      {
         _margin = args.Value;
         // All five properties are raised because a change in selection can change every side and
         // HasTextFrames at once.
         NotifyPropertyChanged(nameof(HasTextFrames), nameof(Left), nameof(Top), nameof(Right), nameof(Bottom));
      }

      private void Refresh()
      {
         _margin = _marginEditService.GetMargin();
         NotifyPropertyChanged(nameof(HasTextFrames), nameof(Left), nameof(Top), nameof(Right), nameof(Bottom));
      }
   }
}
