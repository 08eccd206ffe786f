/*
 * Builds one shared provider in the static constructor with three ways to show negative numbers.
 * Create returns that instance, and Default is the parentheses style.
 */
namespace Dratanor.Oak.Core.OptionProviders
{
	using System.Collections.Immutable;
	using Dratanor.Data.NumberFormatting;
	using Dratanor.Dynamic;
	using Dratanor.Library.Serializable.References;

	public class NegativeDisplayOptionProvider : OptionProviderBase<NegativeDisplayOption>
	{
		public static Key DefaultKey => Default.ID;

		public static NegativeDisplayOption Default { get; }

		public static NegativeDisplayOptionProvider Create() => s_instance;

		static NegativeDisplayOptionProvider()
		{
			// Each short name is five characters long. Spaces pad "-123 " and " 123 " to the width
			// of "(123)".
			var options = ImmutableArray.Create(
				new NegativeDisplayOption(Key.FromInt32(0), "Minus sign", "-123 ", NegativeDisplayMode.MinusSign),
				new NegativeDisplayOption(Key.FromInt32(1), "Parentheses", "(123)", NegativeDisplayMode.Parentheses),
				new NegativeDisplayOption(Key.FromInt32(2), "Absolute", " 123 ", NegativeDisplayMode.Absolute));
			s_instance = new NegativeDisplayOptionProvider();
			s_instance.Update(options);
			// The default is options[1], "Parentheses" with key 1, not the first entry.
			Default = options[1];
		}

		static readonly NegativeDisplayOptionProvider s_instance;
	}
}
