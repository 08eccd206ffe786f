using Dratanor.Oak.Core;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
	/// <summary>
	/// Ties a number format preset to the drop-down that shows it. The constructor rejects a null
	/// id or preset.
	/// </summary>
	public class NumberFormatPresetOption
	{
		public NumberFormatPresetOption( string dropDownId, NumberFormatPreset preset )
		{
			DropDownId = dropDownId ?? throw new ArgumentNullException( nameof( dropDownId ) );
			Preset = preset ?? throw new ArgumentNullException( nameof( preset ) );
			// The combined id is unique only if preset ids are unique within a drop-down, e.g.
			// "fmtDrop" with preset "pct" gives "fmtDrop-pct".
			NumberFormatPresetID = $"{dropDownId}-{preset.ID}";
		}

		/// <summary>
		/// The ID of the number format drop-down this option is parented by
		/// </summary>
		public string DropDownId { get; }

		/// <summary>
		/// Identifier for this (id, number format) pair
		/// </summary>
		public string NumberFormatPresetID { get; }

		/// <summary>
		/// The number format this option represents
		/// </summary>
		public NumberFormatPreset Preset { get; }
	}
}
