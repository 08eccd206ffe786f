using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Collections.Immutable;
using System;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.OptionProviders
{
	/// <summary>
	/// A repository for serializable fonts.
	/// </summary>
	public sealed class FontRepository : IFontRepository, ISyntaxExternalReferenceResolver<Key, FontFamily>
	{
		/// <summary>
		/// The singleton instance.
		/// </summary>
		private static readonly FontRepository s_instance;

		/// <summary>
		/// The fonts.
		/// </summary>
		private readonly ImmutableDictionary<Key, ImmutableFontOption> _fonts;

		/// <summary>
		/// The reverse lookup collection.
		/// </summary>
		private readonly ImmutableDictionary<FontFamily, Key> _reverseLookup;

		/// <summary>
		/// the font options sorted in lexograpic order by name.
		/// </summary>
		private readonly ImmutableArray<ImmutableFontOption> _sortedFonts;

		/// <summary>
		/// Initializes static members of the <see cref="FontRepository"/> class.
		/// </summary>
		static FontRepository()
		{
			var builder = ImmutableArray.CreateBuilder<ImmutableFontOption>();
			ImmutableFontOption defaultFont = null;
			// Families for which no glyph typeface can be loaded are left out, so they can never
			// be offered or resolved.
			foreach (var fontFamily in System.Windows.Media.Fonts.SystemFontFamilies)
			{
				var typeface = new Typeface(fontFamily.Source);
				if (typeface.TryGetGlyphTypeface(out var glyphTypeface))
				{
					var immutableFont = new ImmutableFontFamily(fontFamily);
					var immutableFontOption = new ImmutableFontOption(GenerateKey(immutableFont), immutableFont);
					builder.Add(immutableFontOption);
					// The first usable family becomes the default, and Calibri replaces it when
					// found; if no family loads at all, the default stays null.
					if (immutableFont.UnderlyingFontFamily.Source == "Calibri" || defaultFont == null)
					{
						defaultFont = immutableFontOption;
					}
				}
			}

			Default = defaultFont;
			// A duplicate family source would give a duplicate key and make the dictionary
			// building throw during type initialization.
			s_instance = new FontRepository(builder.ToImmutableDictionary(x => x.ID), builder.OrderBy(f => f.Name).ToImmutableArray(), builder.ToImmutableDictionary(x => x.FontFamily.UnderlyingFontFamily, x => x.ID));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FontRepository"/> class.
		/// </summary>
		/// <param name="fonts">
		/// The fonts.
		/// </param>
		/// <param name="sortedFonts">
		/// The font options sorted lexographically by name.
		/// </param>
		/// <param name="reverseLookup">
		/// The reverse lookup.
		/// </param>
		private FontRepository(ImmutableDictionary<Key, ImmutableFontOption> fonts, ImmutableArray<ImmutableFontOption> sortedFonts, ImmutableDictionary<FontFamily, Key> reverseLookup)
		{
			_fonts = fonts ?? throw new System.ArgumentNullException(nameof(fonts));
			_sortedFonts = sortedFonts;
			_reverseLookup = reverseLookup;
		}

		/// <summary>
		/// Gets the default font family.
		/// </summary>
		/// <value>
		/// The default font family.
		/// </value>
		public static ImmutableFontFamily DefaultFontFamily => Default.FontFamily;

		/// <summary>
		/// Gets the default key.
		/// </summary>
		/// <value>
		/// The default key.
		/// </value>
		public static Key DefaultKey => Default.ID;

		/// <summary>
		/// Gets the default.
		/// </summary>
		/// <value>
		/// The default.
		/// </value>
		public static ImmutableFontOption Default { get; }

		/// <summary>
		/// Gets the fonts.
		/// </summary>
		/// <value>
		/// The fonts.
		/// </value>
		public IEnumerable<ImmutableFontOption> Fonts => _sortedFonts;

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static FontRepository Instance => s_instance;

		/// <summary>
		/// Generates the key.
		/// </summary>
		/// <param name="fontFamily">
		/// The font family.
		/// </param>
		/// <returns>
		/// The key.
		/// </returns>
		private static Key GenerateKey(ImmutableFontFamily fontFamily)
		{
			// The key is the UTF-8 bytes of the family source, so the same installed font keeps
			// the same key across runs and machines.
			return Key.FromBytes(System.Text.Encoding.UTF8.GetBytes(fontFamily.UnderlyingFontFamily.Source));
		}

		/// <summary>
		/// Implements the interface by resolving a reference object
		/// of a <see cref="FontFamily"/> type.
		/// </summary>
		/// <param name="key">
		/// The key.
		/// </param>
		/// <returns>
		/// Resolved font family.
		/// </returns>
		public FontFamily ResolveReference(Key key)
		{
			// An unknown key throws; call ValidateReference or TryGetImmutableFont first when the
			// key may not be installed here.
			return _fonts[key].FontFamily.UnderlyingFontFamily;
		}

		/// <summary>
		/// Gets the immutable font option for.
		/// </summary>
		/// <param name="key">
		/// The key.
		/// </param>
		/// <param name="immutableFontOption">
		/// The immutable font option.
		/// </param>
		/// <returns>
		/// True if successful.
		/// </returns>
		public bool TryGetImmutableFont(Key key, out ImmutableFontOption immutableFontOption)
		{
			return _fonts.TryGetValue(key, out immutableFontOption);
		}

		/// <summary>
		/// Tries the get key.
		/// </summary>
		/// <param name="fontFamily">
		/// The font family.
		/// </param>
		/// <param name="fontKey">
		/// The font key.
		/// </param>
		/// <returns>
		/// True if successful.
		/// </returns>
		public bool TryGetKey(FontFamily fontFamily, out Key fontKey)
		{
			return _reverseLookup.TryGetValue(fontFamily, out fontKey);
		}

		/// <summary>
		/// Implements the interface by validating a reference
		/// to a <see cref="FontFamily"/> object.
		/// </summary>
		/// <param name="key">
		/// The key.
		/// </param>
		/// <returns>
		/// True if the reference is valid; otherwise false.
		/// </returns>
		public bool ValidateReference(Key key)
		{
			return _fonts.ContainsKey(key);
		}
	}
}
