/*
 * Data-equatable scheme that yields a color pointer either by fraction or by series index and
 * series count.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Theming;

public interface IColorScheme : IDataEquatable<IColorScheme>
{
    IColorPointer GetColor(double fraction);
    IColorPointer GetColor(int seriesIndex, int seriesCount);
}
