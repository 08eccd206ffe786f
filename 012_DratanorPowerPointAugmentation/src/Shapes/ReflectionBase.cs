/*
 * Reads and writes a shape's reflection as one Reflection value of type, blur, offset, size and
 * transparency, caching it after the first read or any write.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    using Office = Dratanor.Office.Augmentation;

    internal partial class ReflectionBase
    {
        private readonly PowerPoint.IShape _coreShape;

        Office.Reflection _reflection;

        public ReflectionBase( PowerPoint.IShape coreShape )
        {
            _coreShape = coreShape ?? throw new ArgumentNullException( nameof( coreShape ) );
        }

        #region Public Properties

        public Office.Reflection Reflection
        {
            get
            {
                // Only the first read queries the shape; afterwards the cached value is returned
                // until the setter replaces it.
                if( _reflection == null )
                {
                    _reflection = GetReflection( _coreShape );
                }

                return _reflection;
            }
            set
            {
                _reflection = value;
                SetReflection( value );
            }
        }

        #endregion

        Office.Reflection GetReflection( PowerPoint.IShape coreShape )
        {
            var type = coreShape.Reflection.Type;
            var blur = coreShape.Reflection.Blur;
            var offset = coreShape.Reflection.Offset;
            var size = coreShape.Reflection.Size;
            var transparency = coreShape.Reflection.Transparency;

            return new Office.Reflection( type, blur, offset, size, transparency );
        }

        /// <summary>
        /// Writes the type first and then the other four fields, each copied as given.
        /// </summary>
        void SetReflection( Office.Reflection reflection )
        {
            var format = _coreShape.Reflection;

            format.Type = reflection.Type;
            format.Blur = reflection.Blur;
            format.Offset = reflection.Offset;
            format.Size = reflection.Size;
            format.Transparency = reflection.Transparency;
        }
    }
}
