using System.Collections.Immutable;

namespace Dratanor.Data.NumberFormatting
{
	/// <summary>
	/// One section of an Excel number format (number, date or text), as its formatting entities.
	/// </summary>
	public interface IExcelFormatSection
	{
		ImmutableArray<FormattingEntity> Entities { get; }
	}
}
