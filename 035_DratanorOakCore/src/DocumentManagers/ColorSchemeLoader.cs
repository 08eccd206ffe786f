using System.Collections.Immutable;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers
{
	public sealed class ColorSchemeLoader : IColorSchemeLoader
	{
		public ImmutableArray<ColorSchemeGroup> Load()
		{
			// Capacity 3 matches the three groups added below; the group names are shown to users.
			var builder=ImmutableArray.CreateBuilder<ColorSchemeGroup>(3); // L010N: FEATURE color scheme group names.
			builder.Add(new ColorSchemeGroup("Grunt", ImmutableArray.Create<IColorScheme>(GruntColorSchemes.GradientCool, GruntColorSchemes.GradientWarm, GruntColorSchemes.GradientNeon, GruntColorSchemes.GradientSpring, GruntColorSchemes.GradientParula, GruntColorSchemes.GradientJet))); // L010N: FEATURE color scheme group names.
			builder.Add(new ColorSchemeGroup("Colorful", ImmutableArray.Create<IColorScheme>(GruntColorSchemes.Colorful1, GruntColorSchemes.Colorful2, GruntColorSchemes.Colorful3, GruntColorSchemes.Colorful4))); // L010N: FEATURE color scheme group names.
			builder.Add(new ColorSchemeGroup("Monochromatic", ImmutableArray.Create<IColorScheme>(GruntColorSchemes.MonoBlue, GruntColorSchemes.MonoOrange, GruntColorSchemes.MonoGray, GruntColorSchemes.MonoYellow, GruntColorSchemes.MonoBlue2, GruntColorSchemes.MonoGreen, GruntColorSchemes.MonoDark))); // L010N: FEATURE color scheme group names.

			return builder.ToImmutableArray();
		}
	}
}
