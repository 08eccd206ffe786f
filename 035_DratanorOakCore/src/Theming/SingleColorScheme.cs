/*
 * Color scheme that returns its one non-null color pointer for every fraction and series index.
 * Two such schemes are data-equal when their pointers are Equal.
 */
namespace Dratanor.Oak.Core.Theming
{
    public sealed class SingleColorScheme : IColorScheme
    {
        private readonly IColorPointer _color;

        public SingleColorScheme(IColorPointer color)
        {
            _color = color ?? throw new ArgumentNullException(nameof(color));
        }

        public IColorPointer GetColor(double fraction)
        {
            return _color;
        }

        public IColorPointer GetColor(int seriesIndex, int seriesCount)
        {
            return _color;
        }

        public bool IsDataEqual(IColorScheme other)
        {
            return other is SingleColorScheme colorScheme && _color.Equals(colorScheme._color);
        }
    }
}
