/*
 * Wraps a LinePreset as a selectable option, keyed by the ID given to the base Option.
 */
namespace Dratanor.Oak.Core.OptionProviders
{
	using System;
	using Dratanor.Elements.Primitives;
	using Dratanor.Dynamic.Settings;
	using Dratanor.Library.Serializable.References;

	public class LineOption
		: Option
	{
		public LineOption(Key id, LinePreset line)
			: base(id)
		{
			this.Preset = line;
		}

		public LinePreset Preset { get; }

		/// <summary>
		/// The display name is read from the preset on every access.
		/// </summary>
		public override String Name => this.Preset.Name;
	}
}
