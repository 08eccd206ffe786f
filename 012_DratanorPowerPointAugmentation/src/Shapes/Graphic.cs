/*
 * Represents a graphic shape whose only added member is its fill, wrapped on first access and
 * reused for every later read.
 */
using System;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal sealed class Graphic : ObjectBase, IGraphic
    {
        readonly Lazy<FillFormat> _fillFormat;

        internal Graphic( PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer )
            : base( coreShape, tagsSynchronizer )
        {
            _fillFormat = new Lazy<FillFormat>( () => new FillFormat( coreShape.FillFormat ) );
        }

        #region IGraphic Members

        public IFillFormat FillFormat => _fillFormat.Value;

        #endregion
    }
}
