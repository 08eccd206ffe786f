/*
 * Combines a shape's glow, reflection, soft edge, 3-D and shadow settings into one Effect value,
 * handling each part through its own per-feature helper built over the same shape. Reading builds
 * the Effect from the five helpers once and caches it. Writing caches the new value and then hands
 * each part to its helper's setter, in the order glow, reflection, soft edge, 3-D, shadow.
 */
using System;

using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal sealed partial class EffectBase
    {
        readonly PowerPoint.IShape _coreShape;
        readonly GlowBase _glow;
        readonly ReflectionBase _reflection;
        readonly ShadowBase _shadow;
        readonly SoftEdgeBase _softEdge;
        readonly ThreeDBase _threeD;
        Effect _effect;

        internal EffectBase( PowerPoint.IShape coreShape )
        {
            _coreShape = coreShape ?? throw new ArgumentNullException( nameof( coreShape ) );

            _shadow = new ShadowBase( coreShape );
            _threeD = new ThreeDBase( coreShape );
            _reflection = new ReflectionBase( coreShape );
            _glow = new GlowBase( coreShape );
            _softEdge = new SoftEdgeBase( coreShape );
        }

        #region Public Properties

        public Effect Effect
        {
            get
            {
                // Only the first read queries the helpers; later reads return the cached value
                // until the setter replaces it.
                if( _effect == null )
                {
                    _effect = GetEffect();
                }

                return _effect;
            }
            set
            {
                _effect = value;
                SetEffect( value );
            }
        }

        #endregion

        Effect GetEffect()
        {
            var glow = _glow.Glow;
            var reflection = _reflection.Reflection;
            var softEdge = _softEdge.SoftEdge;
            var threeD = _threeD.ThreeD;
            var shadow = _shadow.Shadow;

            return new Effect( glow, reflection, softEdge, threeD, shadow );
        }

        void SetEffect( Effect effect )
        {
            _glow.Glow = effect.Glow;
            _reflection.Reflection = effect.Reflection;
            _softEdge.SoftEdge = effect.SoftEdge;
            _threeD.ThreeD = effect.ThreeD;
            _shadow.Shadow = effect.Shadow;
        }
    }
}
