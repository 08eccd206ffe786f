using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Dynamic.Settings;
using System;

namespace Dratanor.Oak.Core.OptionProviders
{
	/// <summary>
	/// An immutable font option.
	/// </summary>
	public sealed class ImmutableFontOption : Option
	{
		/// <summary>
		/// The font family.
		/// </summary>
		private readonly ImmutableFontFamily _fontFamily;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImmutableFontOption"/> class.
		/// </summary>
		/// <param name="id">
		/// The identifier.
		/// </param>
		/// <param name="fontFamily">
		/// The font family.
		/// </param>
		public ImmutableFontOption(Key id, ImmutableFontFamily fontFamily)
			: base(id)
		{
			if (fontFamily == null)
			{
				throw new ArgumentNullException(nameof(fontFamily));
			}

			_fontFamily = fontFamily;
			// The name is fixed in the culture current when the option is built, so the static
			// font list keeps that language even if the culture later changes.
			Name = _fontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Gets the font family.
		/// </summary>
		/// <value>
		/// The font family.
		/// </value>
		public ImmutableFontFamily FontFamily => _fontFamily;

		/// <summary>
		/// Gets the name of the option.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public override string Name { get; }
	}
}
