using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// The colour schemes installed with the add-in and by the user.
/// </summary>
public interface IColorEnvironment
{
    IEnumerable<IResourceColorScheme> ColorSchemes { get; }
}
