/*
 * Implements the augmented text frame by forwarding each property to the core shape's TextFrame2,
 * read anew on every access rather than stored. Rich text goes through SetText, which hands a
 * ComplexText to a ComplexTextTextFrameMediator that rebuilds the frame's text. No state is kept
 * besides the core shape and the mediator.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed partial class TextFrame2 :
        ITextFrame2
    {
        #region Private Data Members

        private readonly ComplexTextTextFrameMediator _complexTextMediator;
        private readonly PowerPoint.IShape _coreShape;

        #endregion Private Data Members

        #region Constructors

        public TextFrame2(PowerPoint.IShape coreShape)
        {
            // Null is rejected here because every member dereferences the core shape.
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
            // One mediator per frame; the mediator keeps no per-call state in fields.
            _complexTextMediator = new ComplexTextTextFrameMediator();
        }

        #endregion Constructors

        #region ITextFrame Implementation

        public AutoSize AutoSize
        {
            get => _coreShape.TextFrame2.AutoSize;
            set => _coreShape.TextFrame2.AutoSize = value;
        }

        /// <summary>
        /// Returns the core column object directly, not a wrapper.
        /// </summary>
        public ITextColumn2 Column => _coreShape.TextFrame2.Column;

        public HorizontalAnchor HorizontalAnchor
        {
            get => _coreShape.TextFrame2.HorizontalAnchor;
            set => _coreShape.TextFrame2.HorizontalAnchor = value;
        }

        public float MarginBottom
        {
            get => _coreShape.TextFrame2.MarginBottom;
            set => _coreShape.TextFrame2.MarginBottom = value;
        }

        public float MarginLeft
        {
            get => _coreShape.TextFrame2.MarginLeft;
            set => _coreShape.TextFrame2.MarginLeft = value;
        }

        public float MarginRight
        {
            get => _coreShape.TextFrame2.MarginRight;
            set => _coreShape.TextFrame2.MarginRight = value;
        }

        public float MarginTop
        {
            get => _coreShape.TextFrame2.MarginTop;
            set => _coreShape.TextFrame2.MarginTop = value;
        }

        public TextOrientation Orientation
        {
            get => _coreShape.TextFrame2.Orientation;
            set => _coreShape.TextFrame2.Orientation = value;
        }

        [Obsolete("This should be replaced by SetText/GetText")]
        public ITextRange TextRange => _coreShape.TextFrame2.TextRange;

        public VerticalAnchor VerticalAnchor
        {
            get => _coreShape.TextFrame2.VerticalAnchor;
            set => _coreShape.TextFrame2.VerticalAnchor = value;
        }

        /// <summary>
        /// WarpFormat and WordArtFormat are internal, so only this assembly can reach them.
        /// </summary>
        internal WarpFormat WarpFormat
        {
            get => _coreShape.TextFrame2.WarpFormat;
            set => _coreShape.TextFrame2.WarpFormat = value;
        }

        internal PresetTextEffect WordArtFormat
        {
            get => _coreShape.TextFrame2.WordArtFormat;
            set => _coreShape.TextFrame2.WordArtFormat = value;
        }

        /// <summary>
        /// Applies to the whole frame; SetText also overwrites it with the first paragraph's
        /// WordWrap.
        /// </summary>
        public bool WordWrap
        {
            get => _coreShape.TextFrame2.WordWrap;
            set => _coreShape.TextFrame2.WordWrap = value;
        }

        /// <summary>
        /// Clears the frame first, so all existing text is replaced.
        /// </summary>
        public void SetText(ComplexText text) => _complexTextMediator.SetText(_coreShape, text);

        #endregion ITextFrame Implementation
    }
}
