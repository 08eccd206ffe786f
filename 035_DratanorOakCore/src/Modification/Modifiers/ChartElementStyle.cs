/*
 * Two styles whose Description texts, Budget and Forecast, differ from the member names.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using System.ComponentModel;

public enum ChartElementStyle
{
	[Description("Budget")]
	Planned,

	[Description("Forecast")]
	Estimate
}
