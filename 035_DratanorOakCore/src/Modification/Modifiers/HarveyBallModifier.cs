#region Using Directives

using System;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Calculations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

using Grunt.Chromatics;
using Dratanor.Dynamic.Settings;

using HorizontalAlignment=Dratanor.Elements.Primitives.HorizontalAlignment;
using VerticalAlignment=Dratanor.Elements.Primitives.VerticalAlignment;

#endregion Using Directives



namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Renders a "pie chart"-like icon by interpolating  between predefined steps, where each step is a fraction of the full value.
/// <para>
/// When used with <see cref="ValueSource"/> it will change the visual by the percentage value of the data in the associated cell.
/// </para>
/// </summary>
public sealed class HarveyBallModifier : IModifier, ISyntaxModifier, IModifierGraphicsProducer, IValueSourceProvider
{
	/// <summary>
	/// Default <see cref="HarveyBallModifier"/> instance.
	/// </summary>
	public static HarveyBallModifier Default => s_default.Value;

	/// <summary>
	/// Latest version of HarveyBallModifier, used for serialization and determining which calculation to use.
	/// </summary>
	public const  int                CurrentVersion = 1;
	private static readonly LayoutPlacementSettings                 s_defaultAdornerControlContainer = new LayoutPlacementSettings(
		AdornerHorizontalPosition.Center, AdornerVerticalPosition.Middle);

	private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal = ModableValue<HorizontalAlignment>.Inherit(HorizontalAlignment.Center);
	private static readonly ModableValue<VerticalAlignment>  s_defaultAligmentVertical   = ModableValue<VerticalAlignment>.Inherit(VerticalAlignment.Center);

	// Default steps with quarter snaps
	private static ImmutableArray<HarveyBallStep> s_stepsSectionQuarters = CreateDefaultSteps(4);

	/// <summary>
	/// Lazy creation puts off the graphic size calculation until Default is first read.
	/// </summary>
	private static Lazy<HarveyBallModifier> s_default = new Lazy<HarveyBallModifier>(() =>
	{
		double defaultCircularGraphicSize = 12d * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Circle);
		return new HarveyBallModifier(ModifierCore.Create(),
		                              ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(70, 70, 70)) ,
		                              ModableValue<IColorPointer>.Inherit(ColorPointer.FromColor(Colors.Transparent)),
		                              true,
		                              s_stepsSectionQuarters,
		                              ValueSource.Empty,
		                              s_defaultAdornerControlContainer,
		                              ModableValue<double, SizeSettingMode>.Create(defaultCircularGraphicSize,  SizeSettingMode.Inherit),
		                              ModableValue<double, SizeSettingMode>.Create(defaultCircularGraphicSize, SizeSettingMode.Inherit),
		                              MarginModifier.DefaultMargin,
		                              1);
	});

	private                   HarveyBallModifier(ModifierCore  modifierCore,
		ModableValue<IColorPointer>             primaryColor,
		ModableValue<IColorPointer>             secondaryColor,
		bool                                    showBorder,
		ImmutableArray<HarveyBallStep>          steps,
		ValueSource                             valueSource,
		LayoutPlacementSettings                 adornedControlSettings,
		ModableValue<double, SizeSettingMode>   width,
		ModableValue<double, SizeSettingMode>   height,
		ModableValue<Thickness>                 margin,
		int                                     version)
	{
		ModifierCore = modifierCore;
		PrimaryColor = primaryColor;
		SecondaryColor = secondaryColor;
		ShowBorder = showBorder;
		Steps = steps;
		ValueSource = valueSource;
		Width = width;
		Height = height;
		Margin = margin;
		Version = version;
		LayoutPlacementSettings = adornedControlSettings;
	}

	/// <summary>
	/// Gets value indicating if all steps are <see cref="SettingMode.Automatic"/> and will hence show the data value as small charts/pies
	/// in all ValuesAreDefault.
	/// </summary>
	public bool AreAllStepsAutomatic => Steps.All(x => x.ModableValue.Mode == SettingMode.Automatic);

	/// <inheritdoc />
	public FilterDomain AvailableDomains => FilterDomain.Cells | FilterDomain.Graphics;

	/// <summary>
	/// Call to create a collection of evenly distributed steps.
	/// </summary>
	private static ImmutableArray<HarveyBallStep> CreateDefaultSteps(uint denominator)
	{
		ModableValue<double> autoValue = ModableValue<double>.Automatic();
		// Creates denominator + 1 steps, 0/d through d/d. The builder capacity must equal that
		// count exactly, or MoveToImmutable throws.
		ImmutableArray<HarveyBallStep>.Builder builder = ImmutableArray.CreateBuilder<HarveyBallStep>((int)denominator + 1);
		for (uint numerator = 0; numerator <= denominator; numerator++)
		{
			FractionKey key = new FractionKey(numerator, denominator);
			builder.Add(new HarveyBallStep(key, autoValue));
		}

		return builder.MoveToImmutable();
	}

	/// <summary>
	/// For internal use. Updates/creates steps based on the denominator (svalue), retaining any previous steps settings.
	/// </summary>
	/// <param name="denominator"></param>
	/// <param name="previous"></param>
	/// <returns></returns>
	private static ImmutableArray<HarveyBallStep> CreateSteps(uint denominator, ImmutableArray<HarveyBallStep> previous)
	{
		ModableValue<double> autoValue = ModableValue<double>.Automatic();
		ImmutableArray<HarveyBallStep>.Builder builder = ImmutableArray.CreateBuilder<HarveyBallStep>((int)denominator + 1);
		for (uint numerator = 0; numerator <= denominator; numerator++)
		{
			FractionKey key = new FractionKey(numerator, denominator);
			// A step whose FractionKey matches an earlier one keeps its mode and value. Any other
			// key starts out automatic.
			HarveyBallStep? previousStep = previous.FirstOrDefault(x => x.Key == key);
			builder.Add(previousStep ?? new HarveyBallStep(key, autoValue));
		}

		return builder.MoveToImmutable();
	}

	/// <summary>
	/// The caller must pass a non-empty, ascending array. A value below the first step maps to 0,
	/// and a value at or above the last step maps to the last index. Anything between snaps to the
	/// nearer neighbour, and an exact midpoint goes to the right. Example: steps [0, 25, 50, 75,
	/// 100] map 30 to 1, 37.5 to 2 and 120 to 4.
	/// </summary>
	private static      int            FindMatchingStepIndex(double value, double[] steps)
	{
		int retval = 0;
		int last = steps.Length - 1;
		if (value < steps[retval])
			return retval;

		for (retval = 1; retval <= last; ++retval)
			if (value < steps[retval])
			{
				var left = steps[retval - 1];
				var right = steps[retval];
				// if the value is closer to the left step, return the left index, otherwise return the right index
				if (value < (left + right) / 2)
					return retval - 1;
				return retval;
			}

		return last;
	}

	/// <summary>
	/// Calculates step values with <see cref="SettingMode.Manual"/> steps being prioritized over
	/// <see cref="SettingMode.Automatic"/> where min and max are the default overflow boundaries.
	/// <para>
	/// Automatic steps are node interpolated, gives the absolute percentage fractions.
	/// </para>
	/// </summary>
	/// <param name="min">First step value, defaults to smallest set value or -<see cref="double.MaxValue"/> if none were set</param>
	/// <param name="max">Last step value, defaults to largest set value or <see cref="double.MaxValue"/> if none were set</param>
	/// <param name="steps"></param>
	/// <returns></returns>
	/// <exception cref="InvalidOperationException"></exception>
	public static double[] CalculateAbsoluteStepValues(double min, double max, ImmutableArray<HarveyBallStep> steps)
	{
		// Fewer than two steps cannot be valued because the first and last steps anchor the range;
		// CalculateFraction also divides by the step count minus one.
		if (steps.Length < 2)
			throw new InvalidOperationException(
				$"Number of steps must be greater than or equal to two (2). Actual = [{steps.Length}]");

		// Each slot starts as NaN, meaning "not fixed yet". Later passes fill the ends from min
		// and max, and fill the gaps by interpolation.
		double[] resValues = new double[steps.Length];
		int       last      = resValues.Length - 1;

		double lastValue = double.NaN;
		double firstValue = double.NaN; //used to cap negative values
		for (int i = 0; i < steps.Length; i++)
		{
			resValues[i] = double.NaN;

			HarveyBallStep halfMoonStep = steps[i];

			ModableValue<double> modVal = halfMoonStep.ModableValue;
			ValidateMode(modVal.Mode);

			//handling negatives assuming that interpolation cannot be negative
			if (modVal.Mode == SettingMode.Manual)
			{
				// A manual value is kept only if it is not lower than the last kept manual value,
				// so kept values never decrease. A lower manual value is dropped and its slot is
				// interpolated like an automatic one.
				if (double.IsNaN(lastValue) || (modVal.Value >= lastValue))
				{
					// After the comparison above, Math.Max returns modVal.Value. It only guards
					// the non-decreasing rule.
					resValues[i] = lastValue = double.IsNaN(lastValue) ? modVal.Value : Math.Max(lastValue, modVal.Value);
					//cap negatives to lowest manual value
					if (double.IsNaN(firstValue))
						firstValue = lastValue;
				}
			}
		}

		// The first slot falls back to min when it is not manual. When a manual value exists, the
		// smaller of that value and min is used, so the first step never lies above the lowest
		// kept manual value. Example: first kept manual 10, min 0, gives 0. With no manual values
		// and a NaN min, the slot stays NaN.
		if (double.IsNaN(resValues[0]) && (!double.IsNaN(min)))
		{
			// Incase of all negatives
			resValues[0] = double.IsNaN(firstValue) ? min : Math.Min(firstValue, min);
		}

		// The last slot falls back to max, widened to at least the highest kept manual value.
		// Example: last kept manual 50, max 40, gives 50.
		if (double.IsNaN(resValues[last]) && (!double.IsNaN(max)))
		{
			resValues[last] = double.IsNaN(lastValue) ? max : Math.Max(lastValue, max);
		}

		// Each fixed slot closes a gap back to the previous fixed slot. Example: min 0, max 100,
		// five steps with manual 10 at index 1 and 50 at index 4 give [0, 10, 23.33, 36.67, 50].
		int lastLow = 0;

		for (int i = 1; i < resValues.Length; i++)
		{
			if (!double.IsNaN(resValues[i]))
			{
				InterpolateSteps(resValues, lastLow, i);
				lastLow = i;
			}
		}

		return resValues;
	}

	private static double CalculateFraction(double value, double[] steps)
	{
		// The index becomes a fill fraction of the whole ball. Example: index 2 of five steps
		// gives 2 / 4 = 0.5.
		var retval = (double)FindMatchingStepIndex(value, steps) / (steps.Length - 1);
		return retval;
	}

	/// <summary>
	/// Calculates the absolute fractional values of provided steps from the dataframe of a package.
	/// </summary>
	/// <param name="modifier"></param>
	/// <param name="package"></param>
	/// <returns></returns>
	public static ImmutableArray<double> CalculatePresetStepValues(HarveyBallModifier      modifier,
	                                                               ISyntaxPackageResult    package)
	{
		// With only automatic steps on a versioned modifier, no data scan is needed and the step
		// values are just their indices 0..n-1. Version 0, which older saved data migrates to,
		// always takes the min/max path below, even when every step is automatic.
		if (modifier.AreAllStepsAutomatic && modifier.Version > 0)
			return Enumerable.Range(0, modifier.Steps.Length).Select(i => (double)i).ToImmutableArray();

		SyntaxPropertyResolver                   propertyResolver = new SyntaxPropertyResolver(
			package.Properties, package.AmbientContext, package.Calculations);

		MinMaxSyntaxCalculation     minMaxCalculation       = MinMaxSyntaxCalculation.Create();

		// Min and max are taken only over ball annotations under this modifier's selector, so
		// other modifiers' cells do not widen the range.
		AllSelector nodeSelector =
			new(new AnnotationTypeSelector<HarveyBallSyntaxAnnotation>(),
			    new DescendantsOfSelector(modifier.ModifierCore.GetSelector()));

		MinMaxSyntaxCalculation.Result? minMax = package.Calculate(minMaxCalculation, nodeSelector, propertyResolver);

		return [..CalculateAbsoluteStepValues(minMax.MinValue, minMax.MaxValue, modifier.Steps)];
	}

	/// <summary>
	/// Any alignment other than Left or Right, such as Stretch, maps to Center.
	/// </summary>
	private static AdornerHorizontalPosition FromAlignment(HorizontalAlignment a)
	{
		switch (a)
		{
			case HorizontalAlignment.Left:
				return AdornerHorizontalPosition.Left;
			case HorizontalAlignment.Right:
				return AdornerHorizontalPosition.Right;
			default:
				return AdornerHorizontalPosition.Center;
		}
	}

	/// <summary>
	/// Any alignment other than Top or Bottom maps to Middle.
	/// </summary>
	private static AdornerVerticalPosition FromAlignment(VerticalAlignment a)
	{
		switch (a)
		{
			case VerticalAlignment.Top:
				return AdornerVerticalPosition.Top;
			case VerticalAlignment.Bottom:
				return AdornerVerticalPosition.Bottom;
			default:
				return AdornerVerticalPosition.Middle;
		}
	}

	/// <summary>
	/// For internal use. Converts <see cref="AdornerHorizontalPosition"/> to <see cref="HorizontalAlignment"/>
	/// </summary>
	/// <param name="p"></param>
	/// <returns></returns>
	private static HorizontalAlignment FromPosition(AdornerHorizontalPosition p)
	{
		switch (p)
		{
			case AdornerHorizontalPosition.Left: return HorizontalAlignment.Left;
			case AdornerHorizontalPosition.Right: return HorizontalAlignment.Right;
			default: return HorizontalAlignment.Center;
		}
	}

	/// <summary>
	/// For internal use. Converts <see cref="AdornerVerticalPosition"/> to <see cref="VerticalAlignment"/>
	/// </summary>
	/// <param name="p"></param>
	/// <returns></returns>
	private static VerticalAlignment FromPosition(AdornerVerticalPosition p)
	{
		switch (p)
		{
			case AdornerVerticalPosition.Top: return VerticalAlignment.Top;
			case AdornerVerticalPosition.Bottom: return VerticalAlignment.Bottom;
			default: return VerticalAlignment.Center;
		}
	}

	/// <summary>
	/// Adjacent fixed indices leave nothing to fill.
	/// </summary>
	private static void    InterpolateSteps(double[] values, int lowIndex, int highIndex)
	{
		if ((highIndex - lowIndex) < 2)
			return;

		double min   = values[lowIndex];
		double max   = values[highIndex];

		// Cap values so that all steps are equal or grow larger
		if (max <= min)
		{
			// When the upper anchor is not above the lower one, the gap is flattened to the lower
			// value so the steps never decrease.
			for (int i = lowIndex + 1; i < highIndex; ++i)
				values[i] = min;
			return;
		}

		// Example: values 10 at index 1 and 50 at index 4 give delta 40 / 3, so the fills are
		// 23.33 and 36.67.
		double   delta = (max - min) / (highIndex - lowIndex);
		for (int i     = lowIndex + 1; i < highIndex; i++)
			values[i] = min + delta * (i - lowIndex);
	}

	/// <summary>
	/// Throws a <see cref="NotSupportedException"/> if the provided mode is unknown.
	/// </summary>
	/// <param name="mode"></param>
	private static void    ValidateMode(SettingMode mode)
	{
		// Only Manual and Automatic are meaningful for a step. Inherit and any other mode throws.
		if (mode == SettingMode.Manual || mode == SettingMode.Automatic)
			return;
		throw new NotSupportedException($"Unknown {nameof(SettingMode)}: {mode}");
	}

	#region IClonableModifier members
	IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource)
	{
		return this.WithValueSource(valueSource);
	}

	/// <summary>
	/// Applies this modifier to the provided package and if necessary creates a new package.
	/// <para>
	/// Inserts is a parallel tree.
	/// </para>
	/// </summary>
	/// <param name="package">Syntax package to alter.</param>
	/// <returns>Altered package. Returns a new package if one was required for the operation.</returns>
	public ISyntaxPackage      Apply(ISyntaxPackage           package)
	{
		// Ties every annotation created here to this modifier's key, so notifications can be
		// traced back to it.
		ModifierContextOwner            contextOwner        = new ModifierContextOwner(this.ModifierCore.Key);

		MinMaxSyntaxCalculation         minMaxCalculation   = MinMaxSyntaxCalculation.Create();

		ISyntaxLocalCalculation<double> syntaxOp            = this.GetSyntaxCalculation(minMaxCalculation);

		DataPointerConstraint           constraint          = this.ValueSource.GetConstraint();
		ISyntaxNodeSelector             modifierSelector    = this.ModifierCore.GetSelector();
		var                             constrainedSelector = new ConstrainedRunTypeSelector<NumberRun>(constraint);
        
		AllSelector compoundSelector = new AllSelector(constrainedSelector, modifierSelector);

		var                             dataPointer              = this.ValueSource.GetDataPointer();
		SyntaxNode                      newNode             = new SyntaxNode(new HarveyBallSyntaxAnnotation(contextOwner,
			syntaxOp, dataPointer, package.StackIndex));
		var nodeSelector = new ExactNodeSelector(newNode);
		
		package = package.SetCalculation(minMaxCalculation, nodeSelector);
		package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, nodeSelector);

		// PROPERTIES
		if (this.PrimaryColor.Mode != SettingMode.Inherit)
		{
			var fillProperty = new ColorPropertyValue(this.PrimaryColor.Value, PropertyOrigin.Modifier);
			package = package.SetProperty<FillProperty, Color>(fillProperty, nodeSelector,
			                              new NotificationTrace(contextOwner, "Could not resolve the color"));
		}

		if (this.SecondaryColor.Mode != SettingMode.Inherit)
		{
			var fillProperty = new ColorPropertyValue(this.SecondaryColor.Value, PropertyOrigin.Modifier);
			package = package.SetProperty<SecondaryFillProperty, Color>(fillProperty, nodeSelector,
			                              new NotificationTrace(contextOwner, "Could not resolve the color"));
		}

		// Only a Manual margin is written. Any other mode leaves the margin to be resolved
		// elsewhere.
		if (this.Margin.Mode == SettingMode.Manual)
		{
			package = package.SetProperty<MarginProperty, Thickness>(this.Margin.Value, nodeSelector,
			                              PropertyOrigin.Modifier);
		}

		if (this.Width.Mode != SizeSettingMode.Inherit)
		{
			package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(this.Width), nodeSelector,
			                              PropertyOrigin.Modifier);
		}

		if (this.Height.Mode != SizeSettingMode.Inherit)
		{
			package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(this.Height), nodeSelector,
			                              PropertyOrigin.Modifier);
		}

		SyntaxNode adornedNode;
		// In adorner mode, the ball and a text flow of the same data pointer are wrapped together,
		// so the cell shows both the ball and its value. Placement comes from the adorner settings
		// rather than alignment properties.
		if (this.LayoutPlacementSettings.UseAdorner)
		{
			var adornedAnnotation = new AdornerSyntaxAnnotation(contextOwner,
			                                                    AdornedControlSettings.Create(LayoutPlacementSettings));
			adornedNode = new SyntaxNode(adornedAnnotation,
			                             [
				                             newNode,
				                             new SyntaxNode(new TextFlowSyntaxAnnotation(contextOwner, dataPointer))
			                             ]);
		}
		else
		{
			// Without an adorner, the ball replaces the matched run by itself, and placement
			// becomes plain alignment properties.
			adornedNode = newNode;
			package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
			FromPosition(LayoutPlacementSettings.HorizontalPosition), nodeSelector, PropertyOrigin.Modifier);

			package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(
			                              FromPosition(LayoutPlacementSettings.VerticalPosition), nodeSelector,
			                              PropertyOrigin.Modifier);
		}

		package = package.InjectNode(adornedNode, compoundSelector, InjectionMode.Replace);
		
		package = package.SetProperty<BorderColorProperty, Color>(
			new PropertyValueBinding<Color, FillProperty>(),
			nodeSelector);
		package = package.SetProperty<BorderThicknessProperty, double>(
		                              this.ShowBorder ? 1 : 0, nodeSelector, PropertyOrigin.Modifier);

		
		// Advances the stack index so that modifiers applied after this one stack above it.
		return package.BumpStackIndex(1);
	}

	public bool                              IsDataEqual(IModifier             other)
	{
		if (ReferenceEquals(this, other))
			return true;

		if (other is not HarveyBallModifier haloModifier)
			return false;

		if (this.ModifierCore.IsDataEqual(haloModifier.ModifierCore) &&
		    this.PrimaryColor.IsDataEqual(haloModifier.PrimaryColor) &&
		    this.SecondaryColor.IsDataEqual(haloModifier.SecondaryColor) &&
		    this.ShowBorder == haloModifier.ShowBorder)
		{
			// The cheap length check runs before the element-wise comparison.
			return this.Steps.Length == haloModifier.Steps.Length &&
			       this.Steps.SequenceEqual(haloModifier.Steps) &&
			       this.ValueSource.IsDataEqual(haloModifier.ValueSource) &&
			       this.Width.IsDataEqual(haloModifier.Width) && this.Height.IsDataEqual(haloModifier.Height) &&
			       this.Margin.IsDataEqual(haloModifier.Margin) &&
			       this.LayoutPlacementSettings.IsDataEqual(haloModifier.LayoutPlacementSettings) &&
			       this.Version == haloModifier.Version;
		}

		return false;
	}
	#endregion IClonableModifier members

	/// <inheritdoc cref="ModifierHeight"/>
	public ModableValue<double, SizeSettingMode> Height { get; }

	/// <summary>
	/// Returns an icon that symbolizes this modifier.
	/// </summary>
	public Dratanor.Library.Meta.AbstractIcons      Icon => AbstractIcons.PieChart;

	/// <summary>
	/// Positions in either content or when in adorner - adorned element (to be properly applied to X and Y coordinates of the adorned area).
	/// </summary>
	public LayoutPlacementSettings                LayoutPlacementSettings { get; }

	/// <inheritdoc cref="ModifierMargin"/>
	public ModableValue<Thickness> Margin { get; }

	/// <inheritdoc cref="ModifierCore"/>
	public ModifierCore            ModifierCore { get; }

	/// <inheritdoc cref="ColorPointer"/>
	public ModableValue<IColorPointer> PrimaryColor { get; }

	/// <inheritdoc cref="ColorPointer"/>
	public ModableValue<IColorPointer> SecondaryColor { get; }

	/// <summary>
	/// Whether to show a circle border.
	/// </summary>
	public bool                         ShowBorder { get; }

	/// <summary>
	/// Steps used to interpolate icons from.
	/// </summary>
	public ImmutableArray<HarveyBallStep> Steps { get; }

	/// <summary>
	/// Point to values to provide further information about type of data expected in the dataframe during apply.
	/// </summary>
	public ValueSource                    ValueSource { get; }

	/// <summary>
	/// For internal use. Notes the version of modifier to use when applying calculations. 
	/// </summary>
	public int                            Version { get; }

	/// <inheritdoc cref="ModifierWidth"/>
	public ModableValue<double, SizeSettingMode> Width { get; }

	/// <summary>
	/// Creates a new instance with an adorner <paramref name="height"/> set.
	/// </summary>
	/// <param name="height"></param>
	/// <returns></returns>
	public HarveyBallModifier WithHeight(ModableValue<double, SizeSettingMode> height)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              height,
		                              this.Margin,
		                              this.Version);
	}
	/// <inheritdoc cref="ModifierAdornerControlContainer"/>
	public HarveyBallModifier WithLayoutPlacementSettings(LayoutPlacementSettings layoutPlacementSettings)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              layoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}
	/// <inheritdoc cref="ModifierMargin"/>
	public HarveyBallModifier WithMargin(ModableValue<Thickness> margin)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              margin,
		                              this.Version);
	}

	/// <inheritdoc cref="ModifierCore"/>
	public IModifier WithModifierCore(ModifierCore modifierCore)
	{
		return new HarveyBallModifier(modifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}


	/// <summary>
	/// Creates a new instance with a <paramref name="primaryColor"/> set.
	/// </summary>
	/// <param name="primaryColor"></param>
	/// <returns></returns>
	public HarveyBallModifier WithPrimaryColor(ModableValue<IColorPointer> primaryColor)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              primaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}
	/// <summary>
	/// Creates a new instance with a <paramref name="secondaryColor"/> color set.
	/// </summary>
	/// <param name="secondaryColor"></param>
	/// <returns></returns>
	public HarveyBallModifier WithSecondaryColor(ModableValue<IColorPointer> secondaryColor)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              secondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}

	/// <summary>
	/// Creates a new instance with a <paramref name="showBorder"/> indicator.
	/// </summary>
	/// <param name="showBorder"></param>
	/// <returns></returns>
	public HarveyBallModifier WithShowBorder(bool showBorder)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              showBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}

	/// <summary>
	/// Creates a new instance with <paramref name="steps"/> set.
	/// </summary>
	/// <param name="steps"></param>
	/// <returns></returns>
	public HarveyBallModifier WithSteps(ImmutableArray<HarveyBallStep> steps)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}
	/// <summary>
	/// Recreates steps for diamond icon count specified by <paramref name="denominator"/>,
	/// previously set steps retaining their modes and values where numerator and denominator 
	/// matches the previous ballsteps.
	/// </summary>
	/// <param name="denominator">must be greater than or equal to two (2).</param>
	/// <returns></returns>
	public HarveyBallModifier WithSteps(int denominator)
	{
		// The int is cast to uint before use, so callers must pass a non-negative denominator.
		ImmutableArray<HarveyBallStep> updatedSteps = CreateSteps((uint)denominator, Steps);
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              updatedSteps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}

	/// <summary>
	/// Creates a new instance with a <paramref name="valueSource"/>.
	/// </summary>
	/// <param name="valueSource"></param>
	/// <returns></returns>
	public HarveyBallModifier WithValueSource(ValueSource valueSource)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              valueSource,
		                              this.LayoutPlacementSettings,
		                              this.Width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}

	/// <summary>
	/// Sets the <see cref="Width"/> 
	/// </summary>
	/// <param name="width"></param>
	/// <returns></returns>
	public HarveyBallModifier WithWidth(ModableValue<double, SizeSettingMode> width)
	{
		return new HarveyBallModifier(this.ModifierCore,
		                              this.PrimaryColor,
		                              this.SecondaryColor,
		                              this.ShowBorder,
		                              this.Steps,
		                              this.ValueSource,
		                              this.LayoutPlacementSettings,
		                              width,
		                              this.Height,
		                              this.Margin,
		                              this.Version);
	}

	/// <summary>
	/// This serializer enables serialization of <see cref="HarveyBallModifier"/>.
	/// <para>
	/// MigrationIds that cannot be reused:
	/// 1-2
	/// 6-9
	/// </para>
	/// </summary>
	public sealed class Serializer : CompositeSerializer<HarveyBallModifier>
	{
		/// <inheritdoc />
		protected override void Configure()
		{
			//will not construct from null -> applies values after construct
			SkipConstructor = true;

			//always briefly declare fields in here and then configure them later to avoid confusion
			RegisterMember<ModifierCore>(0, nameof(ModifierCore));


			// Ids 1-2 and 6-9 exist only so that older data can be read and migrated. They must
			// never be reused for new members.
			RegisterMigration<Color>(1);
			RegisterMigration<Color>(2);
			RegisterMember<bool>(3, nameof(ShowBorder));
			RegisterMember<ImmutableArray<HarveyBallStep>>(4, nameof(Steps));
			RegisterMember<ValueSource>(5, nameof(ValueSource));
			RegisterMigration<ModableValue<Color>>(6);
			RegisterMigration<ModableValue<Color>>(7);
			RegisterMigration<ModableValue<HorizontalAlignment>>(8);
			RegisterMigration<ModableValue<VerticalAlignment>>(9);
			RegisterMember<ModableValue<double, SizeSettingMode>>(10, nameof(Width));
			RegisterMember<ModableValue<double, SizeSettingMode>>(11, nameof(Height));
			RegisterMember<ModableValue<Thickness>>(12, nameof(Margin));
			RegisterMember<LayoutPlacementSettings>(13, nameof(LayoutPlacementSettings));
			RegisterMember<ModableValue<IColorPointer>>(14, nameof(PrimaryColor));
			RegisterMember<ModableValue<IColorPointer>>(15, nameof(SecondaryColor));
			// Data saved before this member existed reads as version 0, which Migrate sets below.
			RegisterMember<Int32>(16, nameof(Version));

		}

		/// <inheritdoc />
		protected override void Migrate(IMigrationMessage message)
		{
			// Older data without a value source gets an empty one.
			message.SetMigrationDefaultValue(5, ValueSource.Empty);

			// Sets the default value from the old dataType for the color
			const uint highlightColorId = 1u;
			const uint baseColorId      = 2u;


			//always check message is set if using memberValue <T>
			if (message.IsExplicitlySet(highlightColorId) && message.IsExplicitlySet(baseColorId))
			{
				// The two old plain colours are lifted into manual modable colours in the 6 and 7
				// slots, and only when both are present. This must happen before the
				// ColorPointerMigrator calls further down, which read 6 and 7.
				const uint hihglightMigrationColorId = 6u;
				const uint baseMigrationColorId      = 7u;


				Color                 highlightColor       = message.GetMemberValue<Color>(highlightColorId);
				Color                 colorBase            = message.GetMemberValue<Color>(baseColorId);
				ModableValue<Color>   highLight = ModableValue<Color>.Manual(highlightColor);
				ModableValue<Color>   baseColor = ModableValue<Color>.Manual(colorBase);

				message.SetMigrationDefaultValue(hihglightMigrationColorId, highLight);
				message.SetMigrationDefaultValue(baseMigrationColorId, baseColor);
			}



			// Sets the new inputs if the is not set already.
			message.SetMigrationDefaultValue(8, s_defaultAligmentHorizontal);
			message.SetMigrationDefaultValue(9, s_defaultAligmentVertical);
			// Must match the size used for Default, so migrated and new modifiers start out the
			// same.
			var defaultCircularGraphicSize = 12d * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Circle);
			message.SetMigrationDefaultValue(10, ModableValue<double, SizeSettingMode>.Create(defaultCircularGraphicSize, SizeSettingMode.Inherit));
			message.SetMigrationDefaultValue(11, ModableValue<double, SizeSettingMode>.Create(defaultCircularGraphicSize, SizeSettingMode.Inherit));
			message.SetMigrationDefaultValue(12, MarginModifier.DefaultMargin);

			//always check it has not been set already
			if (!message.IsExplicitlySet(13))
			{
				HorizontalAlignment       horizontalAlignment = s_defaultAligmentHorizontal.Value;
				VerticalAlignment         verticalAlignment   = s_defaultAligmentVertical.Value;


				// Only a manual old alignment survives migration. Inherited ones fall back to
				// centred placement.
				if (message.IsExplicitlySet(8))
				{
					//special consideration if any of these must be checked - always use hte same variable name convention
					var horizontalModable = message.GetMemberValue<ModableValue<HorizontalAlignment>>(8);
					if (horizontalModable.Mode == SettingMode.Manual)
						horizontalAlignment = horizontalModable.Value;
				}
				if (message.IsExplicitlySet(9))
				{
					//special consideration if any of these must be checked
					var verticalModable = message.GetMemberValue<ModableValue<VerticalAlignment>>(9);
					if (verticalModable.Mode == SettingMode.Manual)
						verticalAlignment = verticalModable.Value;
				}
				// The old alignments are folded into placement settings, and only when placement
				// was not saved explicitly.
				LayoutPlacementSettings defaultValue = new LayoutPlacementSettings(FromAlignment(horizontalAlignment), FromAlignment(verticalAlignment));

				//always use this method to set a new value
				message.OverwriteValue(13, defaultValue);
			}

			// These run after 6 and 7 have been filled, converting modable colours into colour
			// pointers for PrimaryColor and SecondaryColor.
			ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 6, 14);
			ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 7, 15);
			// Missing versions default to 0, which keeps the min/max-based step calculation for
			// older data.
			message.SetMigrationDefaultValue(16, 0);
		}
	}

	private ISyntaxLocalCalculation<double> GetSyntaxCalculation(MinMaxSyntaxCalculation minMaxCalculation)
	{
		// This must use the same condition as CalculatePresetStepValues so that preset values and
		// rendering agree on which calculation is used.
		if (this.AreAllStepsAutomatic && this.Version > 0)
			return new SimpleHarveyBallsCalculation(this.Steps.Length);

		return new AbsoluteFractionCalculation(this.Steps, minMaxCalculation);
	}
}
