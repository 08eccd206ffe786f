/*
 * Three concrete toggle buttons, each wrapping one default preset's NumberFormat from
 * NumberFormatPresetRepository in an ActualNumberFormatValue. The three presets are DefaultNumber,
 * DefaultDecimal and DefaultPercentage. Each button also sets fixed tooltip text and an icon.
 * Their base class calls SetVMProperties once from Set.
 */
using System.Reactive.Disposables;
using Dratanor.Events;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class NumberNumberFormatToggleButtonVM : ToolboxNumberFormatToggleButtonVM
	{
		protected override void SetVMProperties()
		{
			// A new value object is built on each call, so checked state depends on Equals against
			// Context.Value rather than on sharing one instance.
			NumberFormatValue = new ActualNumberFormatValue(NumberFormatPresetRepository.DefaultNumber.NumberFormat);

			HeaderToolTip = "Number style";
			ContentToolTip = "Format as a regular number.";
			Icon = AbstractIcons.ric_basic_numbericformat;
		}
	}

	public sealed class DecimalNumberFormatToggleButtonVM : ToolboxNumberFormatToggleButtonVM
	{
		protected override void SetVMProperties()
		{
			// Same pattern as the number button, taking the format from the DefaultDecimal preset.
			NumberFormatValue = new ActualNumberFormatValue(NumberFormatPresetRepository.DefaultDecimal.NumberFormat);

			HeaderToolTip = "Number style 2";
			ContentToolTip = "Format with a thousands separator.";
			Icon = AbstractIcons.ric_basic_number_separator;
		}
	}

	public sealed class PercentNumberFormatToggleButtonVM : ToolboxNumberFormatToggleButtonVM
	{
		protected override void SetVMProperties()
		{
			// Same pattern, taking the format from the DefaultPercentage preset.
			NumberFormatValue =
				new ActualNumberFormatValue(NumberFormatPresetRepository.DefaultPercentage.NumberFormat);

			HeaderToolTip = "Percent style";
			ContentToolTip = "Format as a percent.";
			Icon = AbstractIcons.ric_basic_percentageformat;
		}
	}
}
