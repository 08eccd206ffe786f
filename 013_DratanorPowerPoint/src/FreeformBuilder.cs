/*
 * Wraps a PowerPoint COM FreeformBuilder so callers can add straight-line nodes and turn the path
 * into a shape. ConvertToShape hands the new COM shape to the owning ShapeCollection, which
 * returns the wrapper, and releases the raw shape only when the collection did not keep it.
 * Dispose releases the COM builder once.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;

namespace Dratanor.PowerPoint
{
    internal sealed class FreeFormBuilder : IFreeFormBuilder
    {
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly ShapeCollection _shapeCollection;

        private Microsoft.Office.Interop.PowerPoint.FreeformBuilder _com_builder;

        public FreeFormBuilder(
            Microsoft.Office.Interop.PowerPoint.FreeformBuilder com_builder,
            ShapeCollection shapeCollection,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_builder = com_builder;
            _shapeCollection = shapeCollection;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public void AddNode(float x, float y)
        {
            try
            {
                // Each node is a line segment with corner editing at (x, y); the four remaining
                // coordinate arguments are passed as 0.
                _com_builder.AddNodes(
                    Microsoft.Office.Core.MsoSegmentType.msoSegmentLine,
                    Microsoft.Office.Core.MsoEditingType.msoEditingCorner,
                    x, y, 0, 0, 0, 0);
            }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }

        public IShape ConvertToShape()
        {
            try
            {
                // The COM shape is fetched outside the inner try, so if ConvertToShape itself
                // throws there is nothing to release and the outer catch wraps the error.
                var com_shape = _com_builder.ConvertToShape();

                var captured = false;

                try
                {
                    return _shapeCollection.GetWrapped(com_shape, out captured);
                }
                finally
                {
                    // The release also runs when GetWrapped throws, because captured is then still
                    // false.
                    if (!captured)
                        _comRelease.IfComObjectThenRelease(com_shape);
                }
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        /// <summary>
        /// If you want to guarantee success you MUST call this method from the thread service owner thread (the thread on which Service::Initialize was called).
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_builder);
        }
    }
}
