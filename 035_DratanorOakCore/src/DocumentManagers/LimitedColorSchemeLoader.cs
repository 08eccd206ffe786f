/*
 * Yields a reduced set of six predefined gradient schemes: ExhaustiveColorSchemeLoader's gradient
 * block without GradientJet and with none of its colorful or mono schemes.
 */
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers;

public sealed class LimitedColorSchemeLoader : IColorSchemeLoader
{
    public IEnumerable<IResourceColorScheme> Load()
    {
        yield return GruntColorSchemes.GradientCool;
        yield return GruntColorSchemes.GradientWarm;
        yield return GruntColorSchemes.GradientNeon;
        yield return GruntColorSchemes.GradientSpring;
        yield return GruntColorSchemes.GradientParula;
        yield return GruntColorSchemes.GradientGreyscale;
    }
}
