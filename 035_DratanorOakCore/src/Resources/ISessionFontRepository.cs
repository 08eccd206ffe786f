/*
 * Font repository that also exposes a separate repository of system fonts.
 */
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.Core.Resources;

public interface ISessionFontRepository : IFontRepository
{
    IFontRepository SystemFonts { get; }
}
