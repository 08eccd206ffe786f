/*
 * Wraps a presentation's COM Slides collection and hands out Slide wrappers through a
 * ComSnapshotCollection fed by GetCount, GetItem and WrapSlide. AddSlide unwraps the caller's
 * layout to its COM object, creates the slide and wraps it through GetWrapped. GetWrapped first
 * checks whether the COM object really is a slide and, if not, wraps its parent instead. Every
 * wrapper created here shares the presentation, release helper and dispatcher guard given to the
 * constructor, and COM failures are rethrown through ExceptionWrapper.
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
   using Microsoft.Office.Interop.PowerPoint;
   using ComCustomLayout = Microsoft.Office.Interop.PowerPoint.CustomLayout;
   using ComSlide = Microsoft.Office.Interop.PowerPoint.Slide;
   using ComSlides = Microsoft.Office.Interop.PowerPoint.Slides;

   internal sealed class SlideCollection : ISlideCollectionInternal, IDisposable
   {
      private readonly ComSlides _com_slides;
      private readonly IComRelease _comRelease;
      private readonly IDispatcherGuard _dispatcherGuard;
      private readonly IPresentationInternal _presentation;
      private readonly ComSnapshotCollection<ComSlide, ISlideInternal> _snapshotCollection;
      private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

      public SlideCollection(ComSlides com_slides, IPresentationInternal presentation, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
      {
         _com_slides = com_slides;
         _presentation = presentation;
         _comRelease = comRelease;
         _dispatcherGuard = dispatcherGuard;

         _snapshotCollection = new ComSnapshotCollection<ComSlide, ISlideInternal>(WrapSlide, GetCount, GetItem);
      }

      public int Count
      {
         get
         {
            try
            {
               return _com_slides.Count;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }
      public ISlide this[int index]
      {
         get
         {
            try
            {
               return _snapshotCollection.GetByIndex(index);
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }

      private int GetCount()
      {
         return _com_slides.Count;
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      private ComSlide GetItem(int index)
      {
         return _com_slides[index];
      }

      private Slide WrapSlide(ComSlide com_slide)
      {
         return new Slide(com_slide, _presentation, _comRelease, _dispatcherGuard);
      }

      #region ISlideCollection members

      public ISlide AddSlide(int zIndex, ICustomLayout layout)
      {
         // Only layouts implementing ICustomLayoutInternal expose the COM layout that PowerPoint
         // needs; any other ICustomLayout is refused before COM is touched, and this exception is
         // not wrapped.
         if (!(layout is ICustomLayoutInternal wrapped_customLayout))
         {
            throw new InvalidOperationException("Cannot add slide - custom layout was of unknown type.");
         }
         ComCustomLayout com_customLayout = wrapped_customLayout.CoreLayout;

         try
         {
            // zIndex is the position the new slide takes in the COM collection.
            var com_slide = _com_slides.AddSlide(zIndex, com_customLayout);
            bool wrapped = false;
            try
            {
               return this.GetWrapped(com_slide, out wrapped);
            }
            finally
            {
               if (!wrapped)
               {
                  _comRelease.IfComObjectThenRelease(com_slide);
               }
            }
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
         _snapshotCollection.Dispose();
         _comRelease.IfComObjectThenRelease(_com_slides);
      }

      /// <summary>
      /// Internal shortcut that skips the ExceptionWrapper handling used by the public indexer.
      /// </summary>
      internal ISlideInternal GetByIndex(int zIndex)
      {
         return _snapshotCollection.GetByIndex(zIndex);
      }

      public IEnumerator<ISlide> GetEnumerator()
      {
         // Unlike ShapeCollection, enumeration is handed straight to the snapshot collection.
         return _snapshotCollection.GetEnumerator();
      }

      public ISlideInternal GetWrapped(ComSlide com_slide, out bool captured)
      {
         // slide can be nil in 'normal' view - https://docs.microsoft.com/en-us/office/vba/api/powerpoint.slide.customlayout
         // In order to work around this, attempt to catch own slide.
         bool wasSlide = true;

         // Only the null test is needed from the layout, so the layout COM object is released in
         // the finally block whether or not the read succeeds.
         ComCustomLayout com_customLayout = null;
         try
         {
            com_customLayout = com_slide.CustomLayout;
            wasSlide = com_customLayout != null;
         }
         finally
         {
            _comRelease.IfComObjectThenRelease(com_customLayout);
         }

         if (!wasSlide)
         {
            // The incoming COM object is reported as not captured, so the caller stays responsible
            // for releasing it, as AddSlide's finally block does.
            captured = false;
            ComSlide correct_com_slide = null;
            bool wrapped = false;
            try
            {
               // The parent is fetched late-bound and converted to a COM Slide at run time; if it
               // is not a slide, the conversion throws.
               dynamic owner = com_slide.Parent;
               correct_com_slide = owner;
               return _snapshotCollection.GetWrapped(correct_com_slide, out wrapped);
            }
            finally
            {
               if (!wrapped)
               {
                  _comRelease.IfComObjectThenRelease(correct_com_slide);
               }
            }
         }

         // For a genuine slide, ownership follows whatever the snapshot collection reports.
         return _snapshotCollection.GetWrapped(com_slide, out captured);
      }

      public int InsertFromFile(string fileName, int index, int slideStart, int slideEnd)
      {
         try
         {
            // Inserts slides slideStart through slideEnd of fileName after position index, and
            // returns PowerPoint's result unchanged.
            return _com_slides.InsertFromFile(fileName, index, slideStart, slideEnd);
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }
      #endregion
   }
}
