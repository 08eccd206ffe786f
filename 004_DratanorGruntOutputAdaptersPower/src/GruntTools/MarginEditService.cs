/*
 * Keeps a snapshot of the text frames in the current selection and reads or writes their four text
 * margins. The constructor subscribes to the window's SelectionChanged and takes the first
 * snapshot; each change refreshes it, computes the combined margin with GetMargin and raises
 * MarginsChanged with that value, or with null when no text frame is selected. The Set methods
 * write one side to every frame in the snapshot. Dispose removes the subscription.
 */
using Dratanor.Foundation;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Elements.Primitives;
using System;
using System.Collections.Immutable;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   public sealed class MarginEditService : IMarginEditService, IDisposable
   {
      private readonly IDocumentWindow _documentWindow;

      private EventListener _listener;
      private ImmutableArray<IFeatureTextFrame> _shapes = ImmutableArray<IFeatureTextFrame>.Empty;
      private EventSource<IMarginEditService, DataEventArgs<Thickness?>> _marginsChanged;

      /// <summary>
      /// At 72 points per inch these are 0.1 in and 0.05 in; GetMargin uses them for any side the
      /// selected frames disagree on.
      /// </summary>
      private const float c_horizontalDefault = 7.2F;
      private const float c_verticalDefault = 3.6F;

      public float HorizontalDefault => c_horizontalDefault;
      public float VerticalDefault => c_verticalDefault;

      public MarginEditService(IDocumentWindow documentWindow)
      {
         _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
         _listener.SubscribeWeak<IDocumentWindow, DataEventArgs<ISelection>>(
               _documentWindow.SelectionChanged,
               OnSelectionChanged);
         // Fills the snapshot so calls made before any selection change act on the current
         // selection.
         UpdateApplicableShapes();
      }

      public IEvent<IMarginEditService, DataEventArgs<Thickness?>> MarginsChanged => _marginsChanged.Get();

      private void OnSelectionChanged(IDocumentWindow sender, DataEventArgs<ISelection> args)
      {
         // Refreshed first, or GetMargin would report the previous selection.
         UpdateApplicableShapes();
         var margin = GetMargin();
         _marginsChanged.Raise(this, new DataEventArgs<Thickness?>(margin));
      }

      private void UpdateApplicableShapes()
      {
         _shapes = _documentWindow.Selection.GetSelectedTextFrames();
      }

      public void Dispose()
      {
         _listener.Unsubscribe<IDocumentWindow, DataEventArgs<ISelection>>(
            _documentWindow.SelectionChanged,
            OnSelectionChanged);
      }

      public Thickness? GetMargin()
      {
         // ImmutableArray is a struct, so this local copy is unaffected if a selection change
         // swaps the field during the loop.
         var shapes = _shapes;
         if (shapes.Length < 1)
         {
            return null;
         }

         // Each side keeps the first frame's value only if every frame matches it exactly, and
         // otherwise becomes the default. Example: left margins 10, 10, 5 give 7.2.
         var defF = shapes[0].TextFrame2;
         var left = defF.MarginLeft;
         var right = defF.MarginRight;
         var top = defF.MarginTop;
         var bottom = defF.MarginBottom;

         foreach (var shape in shapes)
         {
            var t = shape.TextFrame2;
            if (t.MarginTop != top)
            {
               top = c_verticalDefault;
            }

            if (t.MarginBottom != bottom)
            {
               bottom = c_verticalDefault;
            }

            if (t.MarginLeft != left)
            {
               left = c_horizontalDefault;
            }

            if (t.MarginRight != right)
            {
               right = c_horizontalDefault;
            }
         }

         return new Thickness(left, top, right, bottom);
      }

      public float GetSmallestMargin()
      {
         var thickness = GetMargin();
         if (thickness is null)
         {
            // When no text frame is selected, the smallest margin is reported as 0.
            return 0;
         }

         // Example: margins (7.2, 3.6, 7.2, 3.6) give 3.6.
         return (float)Math.Min(Math.Min(Math.Min(thickness.Value.Left, thickness.Value.Top), thickness.Value.Right), thickness.Value.Bottom);
      }

      public void SetBottomMargin(float v)
      {
         // The setters raise no MarginsChanged, so listeners see the new values only after the
         // next selection change.
         foreach (var shape in _shapes)
         {
            shape.TextFrame2.MarginBottom = v;
         }
      }

      public void SetLeftMargin(float v)
      {
         foreach (var shape in _shapes)
         {
            shape.TextFrame2.MarginLeft = v;
         }
      }

      public void SetRightMargin(float v)
      {
         foreach (var shape in _shapes)
         {
            shape.TextFrame2.MarginRight = v;
         }
      }

      public void SetTopMargin(float v)
      {
         foreach (var shape in _shapes)
         {
            shape.TextFrame2.MarginTop = v;
         }
      }
   }
}
