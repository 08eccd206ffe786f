/*
 * Wraps one COM Slide and serves both as the slide exposed to callers and as the owner of every
 * shape range created from it. Its shape and tag collections are created lazily on first use. The
 * shape collection receives this slide as both its parent and its range owner, so its Range calls
 * come back to GetWrapped here. Each wrapped ShapeRange is kept in a set until it reports its own
 * disposal through NotifyDisposed or the slide is disposed. Layout and slide-range results are
 * wrapped by the presentation. COM failures are rethrown through ExceptionWrapper, except in Tags,
 * which disposes the slide on an invalid-object error.
 */
namespace Dratanor.PowerPoint
{
   using System;
   using System.Collections.Generic;
   using System.Collections.Immutable;
   using Dratanor.Foundation;
   using Dratanor.Office;
   using Dratanor.Office.InteropServices;
   using Dratanor.PowerPoint.Internals;
   using Microsoft.Office.Interop.PowerPoint;
   using ComCustomLayout = Microsoft.Office.Interop.PowerPoint.CustomLayout;
   using ComMarshal = Dratanor.Office.InteropServices.Marshal;
   using ComShapeRange = Microsoft.Office.Interop.PowerPoint.ShapeRange;
   using ComSlide = Microsoft.Office.Interop.PowerPoint.Slide;
   using ComSlideRange = Microsoft.Office.Interop.PowerPoint.SlideRange;
   using ComShapes = Microsoft.Office.Interop.PowerPoint.Shapes;
   using ComTags = Microsoft.Office.Interop.PowerPoint.Tags;

   internal sealed class Slide : ISlideInternal, IShapeRangeOwner
   {
      private readonly ComSlide _com_slide;
      private readonly IComRelease _comRelease;
      private readonly IDispatcherGuard _dispatcherGuard;
      private readonly IPresentationInternal _presentation;
      private readonly LazyDisposableComObject<ComShapes, ShapeCollection> _shapeCollection;
      private readonly LazyDisposableComObject<ComTags, TagCollection> _tagCollection;
      /// <summary>
      /// Ranges created by GetWrapped that are still alive; Dispose disposes whatever remains, so
      /// no tracked range outlives the slide.
      /// </summary>
      private readonly HashSet<IShapeRange> _cachedShapeRanges = new HashSet<IShapeRange>();
      private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

      internal Slide(ComSlide com_slide, IPresentationInternal presentation, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
      {
         _com_slide = com_slide;
         _presentation = presentation;
         _comRelease = comRelease;
         _dispatcherGuard = dispatcherGuard;

         _tagCollection = new LazyDisposableComObject<ComTags, TagCollection>(() => _com_slide.Tags, x => new TagCollection(x, comRelease, dispatcherGuard), dispatcherGuard);
         // Passing this twice makes the slide both the IShapeParent and the IShapeRangeOwner of
         // its shapes.
         _shapeCollection = new LazyDisposableComObject<ComShapes, ShapeCollection>(() => _com_slide.Shapes, x => new ShapeCollection(x, this, this, comRelease, dispatcherGuard), dispatcherGuard);
      }

      IShapeCollection ISlide.Shapes => _shapeCollection.GetValue();
      public IShapeRange Background
      {
         get
         {
            try
            {
               bool captured = false;
               // The slide background is exposed as a shape range and wrapped through GetWrapped,
               // which adds it to the cache.
               var comSRange = _com_slide.Background;
               try
               {
                  return GetWrapped(comSRange, out captured);
               }
               finally
               {
                  // GetWrapped here always reports captured, so this release runs only when
                  // GetWrapped throws before setting the flag, e.g. while creating the shape
                  // collection.
                  if (!captured)
                  {
                     ComMarshal.IfComObjectThenRelease(comSRange);
                  }
               }
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public BackgroundStyleIndex BackgroundStyle
      {
         get
         {
            try
            {
               // The enum cast relies on BackgroundStyleIndex using the same numbers as
               // MsoBackgroundStyleIndex, in both getter and setter.
               return (BackgroundStyleIndex)_com_slide.BackgroundStyle;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
         set
         {
            try
            {
               _com_slide.BackgroundStyle = (Microsoft.Office.Core.MsoBackgroundStyleIndex)value;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public ICustomLayout CustomLayout
      {
         get
         {
            try
            {
               bool captured = false;
               var comCustomLayout = _com_slide.CustomLayout;
               try
               {
                  // The presentation decides whether it keeps the COM layout; when it does not,
                  // the finally block releases it.
                  return _presentation.GetWrapped(comCustomLayout, out captured);
               }
               catch (Exception ex)
               {
                  throw ExceptionWrapper.WrapException(ex);
               }
               finally
               {
                  if (!captured)
                  {
                     _comRelease.IfComObjectThenRelease(comCustomLayout);
                  }
               }
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public int Id
      {
         get
         {
            try
            {
               // SlideID stays with the slide when it moves, unlike SlideIndex below, which is its
               // current position.
               return _com_slide.SlideID;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public string Name
      {
         get
         {
            try
            {
               return _com_slide.Name;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
         set
         {
            try
            {
               _com_slide.Name = value;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public ISlideParent Parent => _presentation;
      internal IPresentationInternal Presentation => _presentation;
      public IShapeCollectionInternal Shapes => _shapeCollection.GetValue();
      public int SlideIndex
      {
         get
         {
            try
            {
               return _com_slide.SlideIndex;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public ITagCollection Tags
      {
         get
         {
            try
            {
               // Errors are not wrapped here: an InvalidObjectException from the lazy load makes
               // the slide dispose itself, releasing its ranges, collections and COM slide, and
               // then the same exception is rethrown; any other exception passes through
               // unchanged.
               return _tagCollection.GetValue();
            }
            catch (Dratanor.Office.Exceptions.InvalidObjectException)
            {
               Dispose();
               throw;
            }
         }
      }

      public void Delete()
      {
         try
         {
            _com_slide.Delete();
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void Dispose()
      {
         _dispatcherGuard.CheckDispatcher();
         if (_isDisposed.CompareExchangeTo(true))
         {
            return;
         }

         // The set is copied and cleared first because each ShapeRange.Dispose calls
         // NotifyDisposed, which removes from this set; disposing while enumerating the set
         // directly would modify it mid-loop.
         var cachedShapeRanges = _cachedShapeRanges.ToImmutableArray();
         _cachedShapeRanges.Clear();

         foreach (var sr in cachedShapeRanges)
         {
            sr.Dispose();
         }

         // Child wrappers are disposed before the COM slide they came from is released.
         _tagCollection.Dispose();
         _shapeCollection.Dispose();
         _comRelease.IfComObjectThenRelease(_com_slide);
      }

      public ISlideRange Duplicate()
      {
         try
         {
            bool captured = false;
            var com_slideRange = _com_slide.Duplicate();
            try
            {
               // The presentation must also implement ISlideRangeOwner; if it does not, the cast
               // throws and is wrapped like any COM failure.
               return ((ISlideRangeOwner) _presentation).GetWrapped(com_slideRange, out captured);
            }
            finally
            {
               if (!captured)
               {
                  Office.InteropServices.Marshal.IfComObjectThenRelease(com_slideRange);
               }
            }
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void Export(string fileName, string filterName)
      {
         try
         {
            _com_slide.Export(fileName, filterName, 0, 0);
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public IShapeRangeInternal GetWrapped(ComShapeRange com_shapeRange, out bool isCaptured)
      {
         // Fetching the shape collection creates it if needed, since every ShapeRange needs it to
         // wrap its shapes.
         var shapeCollection = _shapeCollection.GetValue();
         // A new wrapper is made on each call, even for a COM range seen before, and it is always
         // reported as captured, so callers never release the COM range themselves.
         var sRange = new ShapeRange(com_shapeRange, shapeCollection, this, _comRelease, _dispatcherGuard);
         _cachedShapeRanges.Add(sRange);
         isCaptured = true;
         return sRange;
      }

      public void MoveTo(int toPos)
      {
         try
         {
            _com_slide.MoveTo(toPos);
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void NotifyDisposed(IShapeRangeInternal shapeRange)
      {
         // Called from ShapeRange.Dispose; removing a range that is not in the set does nothing.
         _cachedShapeRanges.Remove(shapeRange);
      }

      public void Select()
      {
         try
         {
            _com_slide.Select();
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public override string ToString()
      {
         // Reading Id goes to COM, so the dispatcher check runs first; a slide with id 256 prints
         // as Slide [256].
         _dispatcherGuard.CheckDispatcher();
         return $"Slide [{this.Id}]";
      }
   }
}
