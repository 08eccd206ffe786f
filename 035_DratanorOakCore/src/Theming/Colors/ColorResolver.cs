/*
 * Turns color pointers into concrete colors and checks whether a pointer can be resolved. Explicit
 * color pointers convert directly, the none pointer becomes fully transparent, and page color
 * pointers index the theme color collection by base and variation index. Any other pointer type
 * throws NotSupportedException in both resolving and validating.
 */
using System.Reactive.Linq;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Theming.Colors
{
    public sealed class ColorResolver : ISyntaxExternalReferenceResolver<IColorPointer, Color>
    {
        private readonly IPowerPointThemeColorCollection _themeColorCollection;

        public ColorResolver(IPowerPointThemeColorCollection themeColorCollection)
        {
            _themeColorCollection = themeColorCollection ?? throw new System.ArgumentNullException("themeColorCollection");
        }

        private Color ResolvePageColorPointer(PageColorPointer pointer)
        {
            // No range check happens here; out-of-range indexes are rejected only by
            // ValidateReference.
            return _themeColorCollection[pointer.BaseIndex, pointer.VariationIndex].Color;
        }

        private bool ValidatePageColorPointer(PageColorPointer pointer)
        {
            // The cast to uint turns a negative index into a large value, so one comparison
            // rejects both ends: BaseIndex must be 0 to 9, and -1 becomes 4294967295 and fails.
            if ((uint)pointer.BaseIndex > 9u)
            {
                return false;
            }

            // VariationIndex must be 0 to 5 under the same unsigned comparison.
            if ((uint)pointer.VariationIndex > 5u)
            {
                return false;
            }

            return true;
        }

        public Color ResolveReference(IColorPointer pointer)
        {
            switch(pointer)
            {
                case ColorPointer cp: return cp.ToColor();
                // All four ARGB components are zero, which gives transparent black.
                case NoneColorPointer _: return Color.FromArgb(0,0,0,0);
                case PageColorPointer ppc: return this.ResolvePageColorPointer(ppc);
                default: throw new System.NotSupportedException($"Unsupported pointer type: {pointer.GetType()}");
            }
        }

        public bool ValidateReference(IColorPointer pointer)
        {
            switch(pointer)
            {
                case NoneColorPointer _: return true;
                case ColorPointer cp: return true;
                case PageColorPointer ppc: return this.ValidatePageColorPointer(ppc);
                default: throw new System.NotSupportedException($"Unsupported Color pointer type: {pointer.GetType()}");
            }
        }
    }
}
