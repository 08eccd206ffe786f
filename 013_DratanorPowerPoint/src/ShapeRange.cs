/*
 * Wraps a COM ShapeRange, a set of shapes on a slide, and exposes its count, items and fill, along
 * with bulk operations such as copy, delete, group and z-order. Single shapes and grouped results
 * are wrapped through the shape collection passed in, and duplicated ranges go back to the range
 * owner, so this class creates no Shape wrappers of its own. The fill format is created lazily and
 * disposed with the range. Dispose also tells the owner, so it can drop the range from its own
 * tracking. COM errors are rethrown through ExceptionWrapper.
 */
namespace Dratanor.PowerPoint
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using Dratanor.Foundation;
   using Dratanor.Office;
   using Dratanor.Office.InteropServices;
   using Dratanor.PowerPoint.Internals;
   using Microsoft.Office.Core;
   using Microsoft.Office.Interop.PowerPoint;
   using ComFillFormat = Microsoft.Office.Interop.PowerPoint.FillFormat;
   using ComShape = Microsoft.Office.Interop.PowerPoint.Shape;
   using ComShapeRange = Microsoft.Office.Interop.PowerPoint.ShapeRange;

   internal sealed class ShapeRange : IShapeRangeInternal
   {
      private readonly ComShapeRange _com_shapeRange;
      private readonly IComRelease _comRelease;
      private readonly IDispatcherGuard _dispatcherGuard;
      /// <summary>
      /// Built on first access to Fill from the range's COM Fill property, and disposed together
      /// with the range.
      /// </summary>
      private readonly LazyDisposableComObject<ComFillFormat, FillFormat> _fillFormat;
      private readonly IShapeCollectionInternal _shapeCollection;
      private readonly IShapeRangeOwner _shapeRangeOwner;
      private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

      public ShapeRange(ComShapeRange com_shapeRange, IShapeCollectionInternal shapeCollection, IShapeRangeOwner shapeRangeOwner, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
      {
         _com_shapeRange = com_shapeRange;
         _shapeCollection = shapeCollection;
         _shapeRangeOwner = shapeRangeOwner;
         _comRelease = comRelease;
         _dispatcherGuard = dispatcherGuard;

         _fillFormat = new LazyDisposableComObject<ComFillFormat, FillFormat>(() => _com_shapeRange.Fill, x => new FillFormat(x, comRelease, dispatcherGuard), dispatcherGuard);
      }

      public int Count
      {
         get
         {
            try
            {
               return _com_shapeRange.Count;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public IFillFormat Fill => _fillFormat.GetValue();
      public IShape this[int oIndex]
      {
         get
         {
            try
            {
               // oIndex goes straight to COM, which is 1-based, as the loop in GetEnumerator from
               // 1 to Count relies on.
               var comShape = _com_shapeRange[oIndex];
               bool captured = false;
               try
               {
                  // The COM shape is routed through the shape collection instead of being wrapped
                  // here; if it is not captured, the finally block releases it.
                  return _shapeCollection.GetWrapped(comShape, out captured);
               }
               finally
               {
                  if (!captured)
                  {
                     _comRelease.IfComObjectThenRelease(comShape);
                  }
               }
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      #region IShapeRange members
      public void Copy()
      {
         try
         {
            _com_shapeRange.Copy();
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void Cut()
      {
         try
         {
            _com_shapeRange.Cut();
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void Delete()
      {
         try
         {
            _com_shapeRange.Delete();
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void Dispose()
      {
         _dispatcherGuard.CheckDispatcher();
         // A second call finds the flag already set and returns without touching COM again.
         if (_isDisposed.CompareExchangeTo(true))
         {
            return;
         }
         // The order matters: the fill wrapper is disposed, the owner is told so it stops tracking
         // this range, and only then is the COM range released.
         _fillFormat.Dispose();
         _shapeRangeOwner.NotifyDisposed(this);
         _comRelease.IfComObjectThenRelease(_com_shapeRange);
      }

      public IShapeRange Duplicate()
      {
         try
         {
            bool captured = false;
            var com_shapeRange = _com_shapeRange.Duplicate();
            try
            {
               // The new COM range goes to the owner; when the owner is a Slide, the range is
               // recorded in that slide's cache and disposed with it.
               return _shapeRangeOwner.GetWrapped(com_shapeRange, out captured);
            }
            finally
            {
               if (!captured)
               {
                  _comRelease.IfComObjectThenRelease(com_shapeRange);
               }
            }
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public IEnumerator<IShape> GetEnumerator()
      {
         // Count is re-read from COM on every pass, so removing shapes during enumeration shortens
         // the loop; with 3 shapes it yields this[1], this[2] and this[3].
         for (int i = 1; i <= Count; i++)
         {
            yield return this[i];
         }
      }

      public IShape Group()
      {
         try
         {
            bool captured = false;
            // Grouping returns one COM shape, so it is wrapped through the shape collection rather
            // than the range owner.
            var com_group = _com_shapeRange.Group();
            try
            {
               return _shapeCollection.GetWrapped(com_group, out captured);
            }
            finally
            {
               if (!captured)
               {
                  _comRelease.IfComObjectThenRelease(com_group);
               }
            }
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void Select()
      {
         try
         {
            // msoTrue replaces the current selection instead of adding to it.
            _com_shapeRange.Select(MsoTriState.msoTrue);
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void ZOrder(MsoZOrderCmd cmd)
      {
         try
         {
            // cmd is passed through unchanged, e.g. msoBringToFront.
            _com_shapeRange.ZOrder(cmd);
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }
      #endregion
   }
}
