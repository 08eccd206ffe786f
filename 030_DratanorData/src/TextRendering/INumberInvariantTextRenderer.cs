/*
 * Renders a NumberInvariant as a string using the given localization info.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering.NumberSegments;

namespace Dratanor.Data.TextRendering;

public interface INumberInvariantTextRenderer {
  string Render(NumberInvariant number, LocalizationInfo localizationInfo);
}
