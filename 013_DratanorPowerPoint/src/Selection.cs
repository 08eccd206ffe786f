/*
 * Wraps a PowerPoint selection that belongs to a document window and turns its selected ranges
 * into library wrappers obtained from the presentation. Each COM reference it reads is released in
 * a finally block unless the wrapper it was passed to reports it captured. ShapeRange resolves by
 * parent type: a slide goes through the presentation's slide collection, a custom layout through
 * the presentation's layout lookup, and anything else throws. Dispose releases the COM selection
 * once.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.PowerPoint.Internals;

using IPPtSelection = Microsoft.Office.Interop.PowerPoint.Selection;
using Dratanor.Foundation;
using Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
    internal sealed class Selection: ISelection
    {
        private readonly IPPtSelection _com_selection;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly DocumentWindow _documentWindow;
        private readonly IPresentationInternal _presentation;

        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Selection( IPPtSelection com_selection, DocumentWindow documentWindow, 
                          IPresentationInternal presentation, IComRelease comRelease, 
                          IDispatcherGuard dispatcherGuard )
        {
            _com_selection = com_selection;
            _documentWindow = documentWindow;
            _presentation = presentation;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        IDocumentWindow ISelection.Parent => _documentWindow;

        /// <summary>
        /// com_parent is released before com_shapeRange because the inner finally runs first.
        /// commandBarIsCaptured records whether the parent's wrapper took com_parent. Errors here,
        /// including the "Unknown parent" exception, are not wrapped.
        /// </summary>
        IShapeRange ISelection.ShapeRange
        {
            get
            {
                bool shapeIsCaptured = false;
                // Read before the try, so if this throws there is nothing to release yet.
                var com_shapeRange = _com_selection.ShapeRange;
                try
                {
                    bool commandBarIsCaptured = false;
                    var com_parent = com_shapeRange.Parent;
                    try
                    {
                        // The parent wrapper is obtained first and then asked for the shape-range
                        // wrapper, which is what sets shapeIsCaptured.
                        if (com_parent is Microsoft.Office.Interop.PowerPoint.Slide com_slide)
                            return _presentation.Slides.GetWrapped(com_slide, out commandBarIsCaptured).GetWrapped(com_shapeRange, out shapeIsCaptured);

                        if (com_parent is Microsoft.Office.Interop.PowerPoint.CustomLayout customLayout)
                            return _presentation.GetWrapped(customLayout, out commandBarIsCaptured).GetWrapped(com_shapeRange, out shapeIsCaptured);

                        throw new InvalidOperationException("Unknown parent");
                    }
                    finally
                    {
                        if (!commandBarIsCaptured)
                            _comRelease.IfComObjectThenRelease(com_parent);
                    }
                }
                finally
                {
                    if (!shapeIsCaptured)
                        _comRelease.IfComObjectThenRelease(com_shapeRange);
                }
            }
        }

        ISlideRange ISelection.SlideRange
        {
            get
            {
                var com_slideRange = _com_selection.SlideRange;
                bool isCaptured = false;
                try
                {
                    // With the Presentation class, GetWrapped always reports captured, so the
                    // finally releases com_slideRange only when wrapping throws.
                    return _presentation.GetWrapped(com_slideRange, out isCaptured);
                }
                finally
                {
                    if (!isCaptured)
                        _comRelease.IfComObjectThenRelease(com_slideRange);
                }
            }
        }

        SelectionType ISelection.Type
        {
            get
            {
                try
                {
                    // Plain numeric cast, so SelectionType must mirror PowerPoint's selection type
                    // values.
                    return (SelectionType) _com_selection.Type;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public bool HasChildShapeRange
        {
            get
            {
                 try
                {
                    return _com_selection.HasChildShapeRange;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
           }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
                return;

            // Reached only after the dispatcher check and the first setting of the flag, so the
            // selection is released once.
            _comRelease.IfComObjectThenRelease(_com_selection);
        }

        public void Unselect()
        {
            try
            {
               // No dispatcher check is made here; COM errors are rethrown through
               // ExceptionWrapper.
               _com_selection.Unselect();
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }
    }
}
