/*
 * Ways a scale stop value is given: calculated value, number, percent or percentile.
 */
namespace Dratanor.Oak.Core.Modification;

using System.ComponentModel;

public enum ScaleStopValueMode
{
	[Description("Calculated value")]
	CalculatedValue,

	[Description("Number")]
	Number,

	[Description("Percent")]
	Percent,

	[Description("Percentile")]
	Percentile,
}
