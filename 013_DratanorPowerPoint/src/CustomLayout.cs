/*
 * Wraps a PowerPoint custom layout, exposing its name, size, background, guides and shapes, and
 * links it to the presentation and design it was created with. The shape and guide collections are
 * wrapped lazily on first access and share this layout's COM release helper and thread guard.
 * Background ranges are built through GetWrapped and kept in a set until NotifyDisposed removes
 * them. Dispose disposes every range still in the set, then the guides, the shapes and finally the
 * layout's own COM object.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using OP = Microsoft.Office.Interop.PowerPoint;
using Dratanor.PowerPoint.Internals;

namespace Dratanor.PowerPoint
{
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly",
        Justification = "Sealed class with no inheritance")]
    internal sealed class CustomLayout :
        IShapeParent,
        ICustomLayoutInternal
    {
        /// <summary>
        /// Holds the shape ranges created by GetWrapped that have not yet been removed by
        /// NotifyDisposed. Dispose disposes whatever is left here.
        /// </summary>
        private readonly HashSet<IShapeRangeInternal> _cachedShapeRanges = new HashSet<IShapeRangeInternal>();
        private readonly OP.CustomLayout _com_customLayout;
        private readonly IComRelease _comRelease;
        private readonly Design _design;
        private readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// The Guides COM property is read only on the first Guides access, so constructing the
        /// layout touches no COM property.
        /// </summary>
        private readonly LazyDisposableComObject<OP.Guides, GuideCollection> _guideCollection;
        private readonly IPresentationInternal _presentation;
        private readonly LazyDisposableComObject<OP.Shapes, ShapeCollection> _shapeCollection;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        internal CustomLayout(
            OP.CustomLayout com_customLayout,
            IPresentationInternal presentation,
            Design design,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_customLayout = com_customLayout;
            _presentation = presentation;
            _design = design;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The factory lambda reads _com_customLayout.Shapes only when GetValue is first
            // called. WrapShapes then builds the ShapeCollection with this layout as both shape
            // parent and owning layout.
            _shapeCollection = new LazyDisposableComObject<OP.Shapes, ShapeCollection>(
                () => _com_customLayout.Shapes,    // factoryMethod
                WrapShapes,                         // wrappingMethod
                dispatcherGuard);
            _guideCollection = new LazyDisposableComObject<OP.Guides, GuideCollection>(
                () => _com_customLayout.Guides,    // factoryMethod
                WrapGuides,                         // wrappingMethod
                dispatcherGuard);
        }

        #region Interface guards
        IDesign ICustomLayout.Design
        {
            get { return _design; }
        }

        /// <summary>
        /// This explicit implementation returns the same lazily created collection as the internal
        /// Shapes property, so both views share one wrapper.
        /// </summary>
        IShapeCollection ICustomLayout.Shapes
        {
            get { return _shapeCollection.GetValue();}
        }
        #endregion

        public IShapeRange Background
        {
            get
            {
                try
                {
                    // captured starts false. If GetWrapped throws before setting it, the finally
                    // releases the background range instead of leaving it unreleased.
                    bool captured = false;
                    OP.ShapeRange com_shapeRange = _com_customLayout.Background;
                    try
                    {
                        return this.GetWrapped(com_shapeRange, out captured);
                    }
                    finally
                    {
                        // When GetWrapped succeeded, the new ShapeRange holds the COM range and is
                        // tracked for disposal. Releasing it here would leave that wrapper
                        // pointing at a released object.
                        if (captured == false)
                        {
                            _comRelease.IfComObjectThenRelease(com_shapeRange);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// Hands out the raw COM layout that Dispose later releases, so it should not be used after
        /// this wrapper is disposed.
        /// </summary>
        public OP.CustomLayout CoreLayout
        {
            get
            {
                return _com_customLayout;
            }
        }

        internal Design Design
        {
            get
            {
                return _design;
            }
        }

        public IGuideCollection Guides
        {
            get
            {
                return _guideCollection.GetValue();
            }
        }

        public float Height
        {
            get
            {
                try
                {
                    return _com_customLayout.Height;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public string MatchingName
        {
            get
            {
                try
                {
                    return _com_customLayout.MatchingName;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }

            set
            {
                try
                {
                    _com_customLayout.MatchingName = value;
                }
                catch (System.Exception ex)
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
                    return _com_customLayout.Name;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }

            set
            {
                try
                {
                    _com_customLayout.Name = value;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// Returns the presentation passed at construction, typed as the slide-parent interface.
        /// </summary>
        public ISlideParent Parent
        {
            get
            {
                return _presentation;
            }
        }

        internal ShapeCollection Shapes
        {
            get
            {
                return _shapeCollection.GetValue();
            }
        }

        public float Width
        {
            get
            {
                try
                {
                    return _com_customLayout.Width;
                }
                catch (System.Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        GuideCollection WrapGuides(OP.Guides com_guides)
        {
            return new GuideCollection(
                com_guides,
                _comRelease,  // comRelease
                _dispatcherGuard);  // dispatcherGuard
        }

        ShapeCollection WrapShapes(OP.Shapes com_shapes)
        {
            return new ShapeCollection(
                com_shapes,
                this,  // parentShapeParent
                this,  // parentCustomLayout
                _comRelease,  // comRelease
                _dispatcherGuard);  // dispatcherGuard
        }

        /// <summary>
        /// Runs once, on the dispatcher thread, because the guard check comes before the disposed
        /// flag.
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            // The set is copied and cleared before any range is disposed. A range's Dispose may
            // call NotifyDisposed, and removing from a HashSet while enumerating it would throw.
            ImmutableArray<IShapeRangeInternal> cachedShapeRanges = _cachedShapeRanges.ToImmutableArray();
            _cachedShapeRanges.Clear();
            foreach (IShapeRangeInternal shapeRange in cachedShapeRanges)
            {
                shapeRange.Dispose();
            }

            // Child wrappers are disposed before the layout's own COM reference is released.
            _guideCollection.Dispose();
            _shapeCollection.Dispose();
            _comRelease.IfComObjectThenRelease(_com_customLayout);
        }

        /// <summary>
        /// Each call builds and tracks a new ShapeRange, even for a COM range already wrapped
        /// earlier; nothing is looked up. isCaptured is always set to true, so callers never
        /// release the range themselves after a successful call.
        /// </summary>
        public IShapeRangeInternal GetWrapped(
            OP.ShapeRange com_shapeRange,
            out bool isCaptured)
        {
            // Forces the lazy shape collection into existence, because every ShapeRange is given a
            // parent collection.
            ShapeCollection shapeCollection = _shapeCollection.GetValue();
            ShapeRange shapeRange = new ShapeRange(
                com_shapeRange,
                shapeCollection,  // parentShapeCollection
                this,  // parentShapeRangeOwner
                _comRelease,  // comRelease
                _dispatcherGuard);  // dispatcherGuard
            _cachedShapeRanges.Add(shapeRange);
            isCaptured = true;
            return shapeRange;
        }

        public void NotifyDisposed(IShapeRangeInternal shapeRange)
        {
            // HashSet.Remove ignores a range that is not in the set, so a repeated or unknown
            // notification changes nothing.
            _cachedShapeRanges.Remove(shapeRange);
        }
    }
}
