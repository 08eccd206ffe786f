namespace Dratanor.Oak.Core.OptionProviders
{
	using System;
	using Dratanor.Dynamic.Settings;
	using Dratanor.Library.Serializable.References;

	/// <summary>
	/// A thousand-separator option for context specific customization.
	/// </summary>
	/// <remarks>
	/// ID is the identifier of this <see cref="ThousandSeparatorOption"/>.
	/// </remarks>
	public class ThousandSeparatorOption
		: Option
	{
		/// <summary>
		/// Constructs the <see cref="ThousandSeparatorOption"/>.
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <param name="name">The name.</param>
		/// <param name="thousandSeparator">The thousand separator.</param>
		public ThousandSeparatorOption(Key id, string name, string thousandSeparator) : base(id)
		{
			// The separator is not null-checked and may be empty, meaning no separator; only the
			// name is required.
			this.ThousandSeparator = thousandSeparator;
			this.Name = name ?? throw new ArgumentNullException(nameof(name));
		}

		/// <summary>
		/// The name of this <see cref="ThousandSeparatorOption"/>.
		/// </summary>
		public override String Name { get; }

		/// <summary>
		/// The text that separates thousands when displaying the number.
		/// </summary>
		public string ThousandSeparator { get; }
	}
}
