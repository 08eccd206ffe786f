/*
 * An option that pairs a power-of-ten magnitude with a full label and a short label.
 */
namespace Dratanor.Oak.Core.OptionProviders
{
	using System;
	using Dratanor.Dynamic.Settings;
	using Dratanor.Library.Serializable.References;

	public class MagnitudeOption : Option
	{
		public MagnitudeOption(Key id, String name, String shortName, Int32 magnitude) : base(id)
		{
			this.Magnitude = magnitude;
			// A null name or shortName throws ArgumentNullException, and magnitude is not
			// range-checked.
			this.Name = name ?? throw new ArgumentNullException(nameof(name));
			this.ShortName = shortName ?? throw new ArgumentNullException(nameof(shortName));
		}

		/// <summary>
		/// Order of the magnitude, e.g. -3 for ×10³.
		/// </summary>
		public Int32 Magnitude { get; }

		public override String Name { get; }

		/// <summary>
		/// A compact label such as "×10³".
		/// </summary>
		public String ShortName { get; }
	}
}
