namespace Dratanor.Oak.Core.OptionProviders
{
	using System.Collections.Immutable;

	using Dratanor.Dynamic;
	using Dratanor.Library.Serializable.References;

	/// <summary>
	/// The provider for thousand-separator options.
	/// </summary>
	/// <remarks>
	/// Each option has a unique identifier as its <see cref="Option.ID"/> property,
	/// see <see cref="ThousandSeparatorOption"/> for more details about how options work.
	/// </remarks>
	public class ThousandSeparatorOptionProvider
		: OptionProviderBase<ThousandSeparatorOption>
	{
		/// <summary>
		/// Always returns the one shared instance built in the static constructor.
		/// </summary>
		public static ThousandSeparatorOptionProvider Create() => s_instance;

		/// <summary>
		/// Gets the key to the default option, i.e. the key of <see cref="ThousandSeparatorOptionProvider.Default"/> which in turn is for <see cref="ThousandSeparatorOptionProvider.None"/>.
		/// </summary>
		public static Key DefaultKey => Default.ID;

		/// <summary>
		/// Gets an option with no thousand separators, i.e. <see cref="ThousandSeparatorOption.ThousandSeparator"/> property is <see cref="string.Empty"/>.
		/// </summary>
		public static ThousandSeparatorOption Default => s_separatorNone;

		/// <summary>
		/// Gets an option with no thousand separators, i.e. <see cref="ThousandSeparatorOption.ThousandSeparator"/> property is <see cref="string.Empty"/>.
		/// </summary>
		public static ThousandSeparatorOption None => s_separatorNone;

		/// <summary>
		/// Gets an option with a comma "," as thousand separator, i.e. <see cref="ThousandSeparatorOption.ThousandSeparator"/> property is ",".
		/// </summary>
		public static ThousandSeparatorOption Comma => s_separatorComma;

		/// <summary>
		/// Gets an option with a period "." as thousand separator, i.e. <see cref="ThousandSeparatorOption.ThousandSeparator"/> property is ".".
		/// </summary>
		public static ThousandSeparatorOption Period => s_separatorPeriod;

		/// <summary>
		/// Gets an option with a non-breaking space as thousand separator.
		/// </summary>
		public static ThousandSeparatorOption Space => s_separatorSpace;

		/// <summary>
		/// Instance of the <see cref="ThousandSeparatorOptionProvider"/> so that we don't need to create a new for every access.
		/// </summary>
		static readonly ThousandSeparatorOptionProvider s_instance;

		/// <summary>
		/// Instance of the empty <see cref="ThousandSeparatorOption"/>. See also <see cref="Default"/>.
		/// </summary>
		private static readonly ThousandSeparatorOption s_separatorNone;

		/// <summary>
		/// Instance of the <see cref="ThousandSeparatorOption"/> for a space as separator.
		/// </summary>
		private static readonly ThousandSeparatorOption s_separatorSpace;

		/// <summary>
		/// Instance of the <see cref="ThousandSeparatorOption"/> for comma, "," separator.
		/// </summary>
		private static readonly ThousandSeparatorOption s_separatorComma;

		/// <summary>
		/// Instance of the <see cref="ThousandSeparatorOption"/> for period, "." separator.
		/// </summary>
		private static readonly ThousandSeparatorOption s_separatorPeriod;

		/// <summary>
		/// The four named options are built first so the properties and the list share the same
		/// instances, and a reference comparison against None or Comma works.
		/// </summary>
		static ThousandSeparatorOptionProvider()
		{
			s_separatorNone = new ThousandSeparatorOption(Key.FromInt32(0), "(None)", string.Empty);
			// A non-breaking space stops a number such as 1 000 000 from wrapping across lines.
			s_separatorSpace = new ThousandSeparatorOption(Key.FromInt32(1), "(Space)", "\u00A0"); // non-breaking space
			// For Comma and Period the name is the separator itself, while None and Space use
			// bracketed names.
			s_separatorComma = new ThousandSeparatorOption(Key.FromInt32(2), ",", ",");
			s_separatorPeriod = new ThousandSeparatorOption(Key.FromInt32(3), ".", ".");

			// Keys follow list order here: None 0, Space 1, Comma 2, Period 3.
			var options = ImmutableArray.Create(
				s_separatorNone,
				s_separatorSpace,
				s_separatorComma,
				s_separatorPeriod);
			s_instance = new ThousandSeparatorOptionProvider();
			// Default is not set in this constructor; it returns s_separatorNone, so it is always
			// the option with the empty separator.
			s_instance.Update(options);
		}
	}
}
