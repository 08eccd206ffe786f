/*
 * Builds one shared provider in the static constructor with five magnitude choices. Create returns
 * it, and Default points at the entry that leaves numbers unscaled.
 */
namespace Dratanor.Oak.Core.OptionProviders
{
	using System.Collections.Immutable;
	using Dratanor.Dynamic;
	using Dratanor.Library.Serializable.References;

	public class MagnitudeOptionProvider : OptionProviderBase<MagnitudeOption>
	{
		public static Key DefaultKey => Default.ID;

		public static MagnitudeOption Default { get; }

		public static MagnitudeOptionProvider Create() => s_instance;

		static MagnitudeOptionProvider()
		{
			// Magnitude has the opposite sign to the exponent in the short name. "Thousands"
			// (×10³) stores -3, and "Percent" (×10⁻²) stores 2.
			var options = ImmutableArray.Create(
				new MagnitudeOption(Key.FromInt32(0), "Percent", "×10⁻²", 2),
				new MagnitudeOption(Key.FromInt32(1), "No magnitude", "×1", 0),
				new MagnitudeOption(Key.FromInt32(2), "Thousands", "×10³", -3),
				new MagnitudeOption(Key.FromInt32(3), "Millions", "×10⁶", -6),
				new MagnitudeOption(Key.FromInt32(4), "Billions", "×10⁹", -9));
			s_instance = new MagnitudeOptionProvider();
			s_instance.Update(options);
			// The default is the second entry, "No magnitude" with key 1 and magnitude 0, not the
			// first entry.
			Default = options[1];
		}

		static readonly MagnitudeOptionProvider s_instance;
	}
}
