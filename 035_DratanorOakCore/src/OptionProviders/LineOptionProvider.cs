/*
 * Holds one shared provider, filled once in the static constructor with six line presets. Create
 * returns that same instance, and Default is its solid entry.
 */
namespace Dratanor.Oak.Core.OptionProviders
{
	using System.Collections.Immutable;
	using Dratanor.Dynamic;
	using Dratanor.Elements.Primitives;
	using Dratanor.Library.Serializable.References;

	public class LineOptionProvider
		: OptionProviderBase<LineOption>
	{
		/// <summary>
		/// Always key 0, since Default is the solid preset.
		/// </summary>
		public static Key DefaultKey => Default.ID;

		public static LineOption Default { get; }

		public static LineOptionProvider Create() => s_instance;

		static LineOptionProvider()
		{
			// List order differs from key order: "Round Dot" has key 5 but comes second. Lookups
			// should go by key, not by position.
			var options = ImmutableArray.Create(
				new LineOption(Key.FromInt32(0), new LinePreset("Solid", Line.Solid)),
				new LineOption(Key.FromInt32(5), new LinePreset("Round Dot", new Line(1, 1))),
				new LineOption(Key.FromInt32(1), new LinePreset("Dot", new Line(1, 3))),
				new LineOption(Key.FromInt32(2), new LinePreset("Dash", new Line(2, 3))),
				new LineOption(Key.FromInt32(3), new LinePreset("Medium dash", new Line(4, 3))),
				new LineOption(Key.FromInt32(4), new LinePreset("Long dash", new Line(6, 3))));
			// The instance is filled before Default is set, so both are ready once the type is
			// initialized.
			s_instance = new LineOptionProvider();
			s_instance.Update(options);
			// Position 0 holds the key 0 "Solid" entry.
			Default = options[0];
		}

		static readonly LineOptionProvider s_instance;
	}
}
