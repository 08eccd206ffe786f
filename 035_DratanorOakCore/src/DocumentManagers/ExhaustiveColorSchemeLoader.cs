/*
 * Yields a full catalog of 18 predefined color schemes in a fixed order: seven gradient schemes,
 * four colorful ones and then seven mono ones.
 */
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers;

public sealed class ExhaustiveColorSchemeLoader : IColorSchemeLoader
{
    public IEnumerable<IResourceColorScheme> Load()
    {
        yield return GruntColorSchemes.GradientCool;
        yield return GruntColorSchemes.GradientWarm;
        yield return GruntColorSchemes.GradientNeon;
        yield return GruntColorSchemes.GradientSpring;
        yield return GruntColorSchemes.GradientParula;
        yield return GruntColorSchemes.GradientJet;
        yield return GruntColorSchemes.GradientGreyscale;

        yield return GruntColorSchemes.Colorful1;
        yield return GruntColorSchemes.Colorful2;
        yield return GruntColorSchemes.Colorful3;
        yield return GruntColorSchemes.Colorful4;

        // The gradient block above contains all of LimitedColorSchemeLoader's schemes plus
        // GradientJet.
        yield return GruntColorSchemes.MonoBlue;
        yield return GruntColorSchemes.MonoOrange;
        yield return GruntColorSchemes.MonoGray;
        yield return GruntColorSchemes.MonoYellow;
        yield return GruntColorSchemes.MonoBlue2;
        yield return GruntColorSchemes.MonoGreen;
        yield return GruntColorSchemes.MonoDark;
    }
}
