namespace Dratanor.Oak.Core.Templates;

using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming.Colors;
using global::Grunt.Chromatics;

/// <summary>
/// Presentation-source theme used when opening legacy PowerPoint page object templates.
/// </summary>
public static class LegacyPageObjectTemplateTheme
{
	/// <summary>
	/// Source slide geometry, font and color-scheme used by the legacy PowerPoint templates
	/// (960x540, Calibri).
	/// </summary>
	public static PageSettings SourcePageSettings { get; } = new
	(
		960d,
		540d,
		new FontFamilyKey("Calibri"),
		new PowerPointThemeBaseColorCollection(
			Colors.White,
			ImmutableArray.Create
			(
				Color.FromString("#0A3C47"),
				Colors.White,
				Color.FromString("#1A202C"),
				Colors.White,
				Color.FromString("#0A3C47"),
				Color.FromString("#1C7487"),
				Color.FromString("#39A3BA"),
				Color.FromString("#0A2647"),
				Color.FromString("#1C4E87"),
				Color.FromString("#3975BA"))
		),
		null
	);
}
