/*
 * An option that ties a NegativeDisplayMode to a name and a short sample label.
 */
namespace Dratanor.Oak.Core.OptionProviders
{
	using Dratanor.Dynamic.Settings;
	using Dratanor.Library.Serializable.References;
	using Dratanor.Data.NumberFormatting;

	public sealed class NegativeDisplayOption : Option
	{
		public NegativeDisplayOption(Key id, string name, string shortName, NegativeDisplayMode mode) : base(id)
		{
			// Unlike MagnitudeOption, null labels are stored as given.
			this.Name = name;
			this.ShortName = shortName;
			this.Mode = mode;
		}

		public NegativeDisplayMode Mode { get; }

		public override string Name { get; }

		/// <summary>
		/// Shows how -123 appears under this mode, for example "(123)".
		/// </summary>
		public string ShortName { get; }
	}
}
