/*
 * Wraps a slide's COM Shapes collection so callers work with IShape and IShapeRange wrappers
 * instead of raw interop objects. Indexing and enumeration go through a ComSnapshotCollection that
 * is given three private callbacks: GetCount and GetItem read the COM collection, and WrapShape
 * turns a COM shape into a Shape that points back to this collection. Each Add method creates the
 * COM shape and hands it to the snapshot collection. It releases the shape itself only when the
 * snapshot collection reports that it did not keep it. Range results are wrapped by the range
 * owner supplied at construction, and COM failures are rethrown through ExceptionWrapper.
 */
namespace Dratanor.PowerPoint
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using Dratanor.Foundation;
   using Dratanor.Library.Extensions;
   using Dratanor.Office;
   using Dratanor.Office.InteropServices;
   using Dratanor.PowerPoint.Internals;
   using Microsoft.Office.Core;
   using Microsoft.Office.Interop.PowerPoint;
   using ComShape = Microsoft.Office.Interop.PowerPoint.Shape;
   using ComShapes = Microsoft.Office.Interop.PowerPoint.Shapes;

   internal sealed class ShapeCollection : IShapeCollectionInternal, IDisposable
   {
      private readonly ComShapes _com_shapes;
      private readonly IComRelease _comRelease;
      private readonly IDispatcherGuard _dispatcherGuard;
      private readonly IShapeParent _shapeParent;
      /// <summary>
      /// Receives every COM ShapeRange produced by Range and wraps it; the owner, not this
      /// collection, decides whether it keeps the COM object.
      /// </summary>
      private readonly IShapeRangeOwner _shapeRangeOwner;
      /// <summary>
      /// Holds the Shape wrappers; it reaches the COM collection only through the WrapShape,
      /// GetCount and GetItem callbacks passed to it below.
      /// </summary>
      private readonly ComSnapshotCollection<ComShape, Shape> _snapshotCollection;
      private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

      public ShapeCollection(ComShapes shapes, IShapeParent shapeParent, IShapeRangeOwner shapeRangeOwner, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
      {
         _com_shapes = shapes;
         _shapeParent = shapeParent;
         _shapeRangeOwner = shapeRangeOwner;
         _comRelease = comRelease;
         _dispatcherGuard = dispatcherGuard;

         // The callbacks read instance fields, so the snapshot collection is built only after
         // _com_shapes and the other dependencies are assigned.
         _snapshotCollection = new ComSnapshotCollection<ComShape, Shape>(WrapShape, GetCount, GetItem);
      }

      public int Count
      {
         get
         {
            try
            {
               // Reads the live COM count directly instead of going through the snapshot
               // collection.
               return _com_shapes.Count;
            }
            catch (Exception ex)
            {
               throw ExceptionWrapper.WrapException(ex);
            }
         }
      }

      public IShapeParent Parent { get => _shapeParent; }
      public IShape this[int index]
      {
         get
         {
            try
            {
               // Resolved through the snapshot collection rather than _com_shapes directly, so the
               // caller gets a Shape wrapper and any error is rethrown through ExceptionWrapper.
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
         return _com_shapes.Count;
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return GetEnumerator();
      }

      private ComShape GetItem(int index)
      {
         return _com_shapes[index];
      }

      IShape IShapeCollectionInternal.GetWrapped(ComShape com_shape, out bool captured)
      {
         return _snapshotCollection.GetWrapped(com_shape, out captured);
      }

      /// <summary>
      /// Every Shape created here receives this collection as its owner, along with the slide
      /// parent, release helper and dispatcher guard.
      /// </summary>
      private Shape WrapShape(ComShape com_shape)
      {
         return new Shape(com_shape, _shapeParent, this, _comRelease, _dispatcherGuard);
      }

      #region IShapeCollection members

      public IShape AddLine(float startX, float startY, float endX, float endY)
      {
         // A line whose start and end coincide, e.g. (10, 20) to (10, 20), gives differences of 0
         // on both axes and is rejected; the check sits outside the try block, so this
         // ArgumentException reaches the caller unwrapped.
         if ((startX - endX).IsCloseTo(0) && (startY - endY).IsCloseTo(0))
         {
            throw new ArgumentException("Length must be greater than zero; zero - sized shapes prompts buggy rendering in PowerPoint.");
         }
         try
         {
            var com_shape = _com_shapes.AddLine(startX, startY, endX, endY);
            // Stays false if GetWrapped throws or declines the COM shape; the finally block then
            // releases the COM reference, while a captured shape stays alive for its wrapper.
            bool wrapped = false;
            try
            {
               return _snapshotCollection.GetWrapped(com_shape, out wrapped);
            }
            finally
            {
               if (!wrapped)
               {
                  _comRelease.IfComObjectThenRelease(com_shape);
               }
            }
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public IShape AddPicture(string fileName, float left, float top, float width, float height)
      {
         // Negative widths and widths close to zero, e.g. -5 or 0, are rejected, so only strictly
         // positive sizes reach PowerPoint; as in AddLine these checks throw before the try block
         // and are not wrapped.
         if ((width <= 0) || width.IsCloseTo(0))
         {
            throw new ArgumentException("Width must be greater than zero; zero-sized shapes prompts buggy rendering in PowerPoint.");
         }
         if ((height <= 0) || height.IsCloseTo(0))
         {
            throw new ArgumentException("Height must be greater than zero; zero-sized shapes prompts buggy rendering in PowerPoint.");
         }
         try
         {
            // The two msoTrue arguments are LinkToFile and SaveWithDocument, and the picture uses
            // the document's default compression.
            var com_shape = _com_shapes.AddPicture2(fileName, MsoTriState.msoTrue, MsoTriState.msoTrue, left, top, width, height, MsoPictureCompress.msoPictureCompressDocDefault);
            bool wrapped = false;
            try
            {
               return _snapshotCollection.GetWrapped(com_shape, out wrapped);
            }
            finally
            {
               if (!wrapped)
               {
                  _comRelease.IfComObjectThenRelease(com_shape);
               }
            }
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public IShape AddShape(AutoShapeType type, float left, float top, float width, float height)
      {
         if ((width <= 0) || width.IsCloseTo(0))
         {
            throw new ArgumentException("Width must be greater than zero; zero-sized shapes prompts buggy rendering in PowerPoint.");
         }
         if ((height <= 0) || height.IsCloseTo(0))
         {
            throw new ArgumentException("Height must be greater than zero; zero-sized shapes prompts buggy rendering in PowerPoint.");
         }
         try
         {
            // AutoShapeType is cast straight to MsoAutoShapeType, so its numeric values must line
            // up with the Office enumeration.
            var com_shape = _com_shapes.AddShape((Microsoft.Office.Core.MsoAutoShapeType)type, left, top, width, height);
            bool wrapped = false;
            try
            {
               return _snapshotCollection.GetWrapped(com_shape, out wrapped);
            }
            finally
            {
               if (!wrapped)
               {
                  _comRelease.IfComObjectThenRelease(com_shape);
               }
            }
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public IShape AddTextBox(float left, float top, float width, float height)
      {
         if ((width <= 0) || width.IsCloseTo(0))
         {
            throw new ArgumentException("Width must be greater than zero; zero-sized shapes prompts buggy rendering in PowerPoint.");
         }
         if ((height <= 0) || height.IsCloseTo(0))
         {
            throw new ArgumentException("Height must be greater than zero; zero-sized shapes prompts buggy rendering in PowerPoint.");
         }
         try
         {
            // Text boxes are always created with horizontal text orientation.
            var com_shape = _com_shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, left, top, width, height);
            bool wrapped = false;
            try
            {
               return _snapshotCollection.GetWrapped(com_shape, out wrapped);
            }
            finally
            {
               if (!wrapped)
               {
                  _comRelease.IfComObjectThenRelease(com_shape);
               }
            }
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public IDisposable BuildFreeForm(float x, float y)
      {
         try
         {
            // The freeform starts at (x, y) with corner editing; the COM builder and this
            // collection are handed to FreeFormBuilder, which the caller disposes.
            var builder = _com_shapes.BuildFreeform(MsoEditingType.msoEditingCorner, x, y);
            return new FreeFormBuilder(builder, this, _comRelease, _dispatcherGuard);
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public void Dispose()
      {
         // The dispatcher check runs before the disposed flag is tested, so even a repeated
         // Dispose goes through it.
         _dispatcherGuard.CheckDispatcher();
         if (_isDisposed.CompareExchangeTo(true))
         {
            return;
         }
         // Wrappers held by the snapshot collection are disposed before the COM Shapes object
         // itself is released.
         _snapshotCollection.Dispose();
         _comRelease.IfComObjectThenRelease(_com_shapes);
      }

      /// <summary>
      /// Internal shortcut that skips the ExceptionWrapper handling used by the public indexer.
      /// </summary>
      internal Shape GetByIndex(int zIndex)
      {
         return _snapshotCollection.GetByIndex(zIndex);
      }

      public IEnumerator<IShape> GetEnumerator()
      {
         // Because this is an iterator, the snapshot is taken on the first MoveNext, not when
         // GetEnumerator is called; the loop then walks that list rather than the live COM
         // collection.
         var list = _snapshotCollection.GetSnapshot();
         foreach (var wrapped in list)
         {
            yield return wrapped;
         }
      }

      public IShape GetWrapped(ComShape com_shape, out bool captured)
      {
         return _snapshotCollection.GetWrapped(com_shape, out captured);
      }

      public void Paste()
      {
         try
         {
            // Nothing is returned, so pasted shapes must be reached afterwards through the indexer
            // or enumeration.
            _com_shapes.Paste();
         }
         catch (Exception ex)
         {
            throw ExceptionWrapper.WrapException(ex);
         }
      }

      public IShapeRange Range()
      {
         try
         {
            bool captured = false;
            // Passing Type.Missing omits the index argument, which in PowerPoint gives a range
            // covering all shapes in the collection.
            var com_shapeRange = _com_shapes.Range(Type.Missing);
            try
            {
               // Ownership passes to the range owner only when it reports captured; otherwise the
               // finally block releases the COM range, including when GetWrapped throws.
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

      public IShapeRange Range(object index)
      {
         try
         {
            bool captured = false;
            // index is passed to COM unchanged; PowerPoint accepts a single index or name, or an
            // array of them.
            var com_shapeRange = _com_shapes.Range(index);
            try
            {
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
      #endregion
   }
}
