/*
 * Keeps one shared immutable table of icon definitions keyed by IconKey, built once when the type
 * loads, with a "No icon" entry at key 0 as the default.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;

namespace Dratanor.Oak.Core.OptionProviders;

public sealed partial class IconRepository : IIconRepository, ISyntaxExternalReferenceResolver<IconKey, IconDefinition>
{
	private static readonly IconRepository s_instance;
	private readonly ImmutableDictionary<IconKey, IconDefinition> _icons;
	static IconRepository()
	{
		Default = None = Definition(0, "No icon", string.Empty);
		// None is set first because it is prepended here; a duplicate key from CreateAllIcons
		// would make ToImmutableDictionary throw.
		s_instance = new IconRepository(CreateAllIcons().Prepend(None).ToImmutableDictionary(o => o.Key));
	}

	public static IconKey DefaultKey => Default.Key;
	public static IconDefinition Default { get; }

	public static IconRepository Instance => s_instance;
	public static IconDefinition None { get; }
}
