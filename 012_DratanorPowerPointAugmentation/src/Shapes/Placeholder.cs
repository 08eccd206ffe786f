/*
 * Wraps a placeholder shape and the object it contains. The contained object is created once, in
 * the constructor, from the contained type read at that moment, while ContainedType reads the
 * shape on every call. Synchronizing forces the contained object to resynchronize.
 */
using System;
using Dratanor.Library;
using Dratanor.Office;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal class Placeholder : ObjectBase, IPlaceholder
    {
        readonly TextFrame2 _textFrame2;
        IObject _containedObject;
        ShapeType _containedType;

        internal Placeholder( PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer )
            : base( coreShape, tagsSynchronizer )
        {
            _textFrame2 = new TextFrame2( coreShape );
            _containedType = CoreShape.PlaceholderFormat.ContainedType;
            _containedObject = CreateObject( coreShape, _containedType, tagsSynchronizer );
        }

        #region IPlaceholder Members

        public IObject ContainedObject => _containedObject;

        public ShapeType ContainedType => CoreShape.PlaceholderFormat.ContainedType;

        /// <summary>
        /// True only when the contained object is a shape with a NotPrimitive definition, a text
        /// frame and text exactly equal to the empty string; any other contained object counts as
        /// not empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if( !( ContainedObject is IShape shape ) )
                {
                    return false;
                }

                if( !( shape.ShapeDefinition is AutoShapes.NotPrimitive ) )
                {
                    return false;
                }

                if( !shape.HasTextFrame )
                {
                    return false;
                }

                if( shape.TextFrame2.TextRange.Text != string.Empty )
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Converts the core placeholder type by its numeric value.
        /// </summary>
        public PlaceholderShapeType PlaceholderShapeType => (PlaceholderShapeType)CoreShape.PlaceholderFormat.Type;

        #endregion

        protected override void SynchronizeOverride()
        {
            _containedObject.ForceSynchronize();
        }
    }
}
