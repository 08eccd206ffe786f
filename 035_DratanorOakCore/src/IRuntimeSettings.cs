/*
 * Boolean switches that can be read and written, and that also take on the inherited
 * IPropertyObservable contract.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.Core
{
	public interface IRuntimeSettings : IPropertyObservable
	{
		bool IsBasicFormattingInVisualGridEnabled { get; set; }

		bool IsExcelPastingOverridden { get; set; }

		bool IsImprovedInsertionEnabled { get; set; }

		bool IsMultiSelectionEnabledForNativeShapes { get; set; }

		bool IsRotationAwareSmartSelectionEnabledForNativeShapes { get; set; }
	}
}
