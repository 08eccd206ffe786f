/*
 * Formats page numbers using one section with a single zero placeholder and invariant-culture
 * localization, so the output does not depend on the current culture.
 */
namespace Dratanor.Oak.Core.Agenda;

using Dratanor.Data.NumberFormatting;
using Dratanor.Serialization;
using System.Globalization;

public static class SharedAgendaDesign {
	public static readonly CompositeNumberFormat PageNumberFormat = new CompositeNumberFormat(
		new NumberFormatSection([new NumberFormatValueSegment([NumberPlaceholder.Zero])], 0, false),
		NumberFormatLocalizationInfo.FromCulture(CultureInfo.InvariantCulture));
}
