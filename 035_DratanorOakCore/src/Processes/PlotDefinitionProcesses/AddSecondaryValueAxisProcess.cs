/*
 * Adds a second value axis to a plot definition by copying the existing axis under a new key,
 * moving it to the opposite side and resetting its axis break to the default. When the definition
 * carries a static style, each listed style customization stack is passed through the duplication
 * service, so customizations aimed at the source axis also get counterparts for the new key.
 * Resolve builds and stores the new axis first and then rebuilds the style. It returns the input
 * unchanged when MaybeExclusive yields no axis.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Extensions;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
	public sealed class AddSecondaryValueAxisProcess : IProcess<IPlotDefinition, IPlotDefinition>
	{
		private readonly ICustomizationDuplication _customizationDuplication;
		/// <summary>
		/// Key given to the added axis; it is also the target key passed to DuplicateValueAxis for
		/// every copied customization.
		/// </summary>
		private readonly ValueAxisKey _key;

		public AddSecondaryValueAxisProcess(ValueAxisKey key, ICustomizationDuplication customizationDuplication)
		{
			_key = key;
			_customizationDuplication = customizationDuplication;
		}

		/// <summary>
		/// Keeps every setting of the source axis except three: the key becomes _key, the position
		/// is flipped with Opposite(), and any axis break is replaced by AxisBreakSetting.Default.
		/// </summary>
		private ValueAxisSettings CreateAxis(ValueAxisSettings primaryAxis)
		{
			return primaryAxis
				.WithKey(_key)
				.WithPosition(primaryAxis.Position.Opposite())
				.WithAxisBreakSetting(AxisBreakSetting.Default);
		}

		/// <summary>
		/// Maps each customization in the stack through DuplicateValueAxis, from the source key to
		/// _key. The attribute keeps the listed constructors, fields and properties of TValue
		/// reachable for reflection.
		/// </summary>
		private StaticCustomizationStack<TValue> DuplicateStack<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties | DynamicallyAccessedMemberTypes.NonPublicFields)] TValue>(StaticCustomizationStack<TValue> stack, ValueAxisKey key)
		{
			StaticCustomization<TValue> Duplicate(StaticCustomization<TValue> c) => _customizationDuplication.DuplicateValueAxis(c, key, _key);
			return StaticCustomizationDuplication.DuplicateStackCustomizations(stack, Duplicate);
		}

		/// <summary>
		/// Duplicates thirteen stacks. A style property that is not listed here keeps only its
		/// customizations for the source axis, so the new axis would not inherit it.
		/// </summary>
		private StaticPlotStyle DuplicateStyle(StaticPlotStyle style, ValueAxisKey key)
		{
			return style
				.WithFontWeight(this.DuplicateStack(style.FontWeight, key))
				.WithFontUnderline(this.DuplicateStack(style.FontUnderline, key))
				.WithFontStyle(this.DuplicateStack(style.FontStyle, key))
				.WithFontColor(this.DuplicateStack(style.FontColor, key))
				.WithLabelData(this.DuplicateStack(style.LabelData, key))
				.WithLabelFontFamily(this.DuplicateStack(style.LabelFontFamily, key))
				.WithCornerRadius(this.DuplicateStack(style.CornerRadius, key))
				.WithLabelRotation(this.DuplicateStack(style.LabelRotation, key))
				.WithVisibility(this.DuplicateStack(style.Visibility, key))
				.WithFontSize(this.DuplicateStack(style.FontSize, key))
				.WithLineThickness(this.DuplicateStack(style.LineThickness, key))
				.WithFillColor(this.DuplicateStack(style.FillColor, key))
				.WithNumberFormat(this.DuplicateStack(style.NumberFormat, key));
		}

		public IPlotDefinition Resolve(IPlotDefinition input)
		{
			// Source axis to copy; without one, nothing is added and no style is touched.
			Maybe<ValueAxisSettings> maybeLastAxis = input.ValueAxisSettings.MaybeExclusive();

			if (maybeLastAxis.HasValue == false)
				return input;

			// The extended axis list is written back before the style step, so the style is
			// applied to a definition that already holds the new axis. Definitions that are not
			// IStaticStylePlotDefinition get only the axis.
			return input.ValueAxisSettings
				.Add(CreateAxis(maybeLastAxis.Value))
				.Pipe(input.WithValueAxisSettings)
				.Pipe(x => x is IStaticStylePlotDefinition staticStylePlotDefinition
					? DuplicateStyle(staticStylePlotDefinition.Style, maybeLastAxis.Value.Key)
						.Pipe(staticStylePlotDefinition.WithStyle)
					: x);
		}
	}
}
