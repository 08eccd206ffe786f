/*
 * Edits a donut gauge definition through property editors, each of which turns a change into a new
 * definition via ChangeCommand and the matching With... method. Sweep angle and thickness are not
 * edited as raw numbers. GetSweepAngleMode and GetThicknessMode map the stored values to presets
 * for display, and ApplySweepAngle and ApplyThickness write a preset's numbers back. UpdateValue
 * refreshes every editor from a new definition. ShowFontSettingsProperty mirrors the label switch
 * so the view can show or hide the font settings.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers;
public class DonutGaugeDefinitionVM : GaugeDefinitionBaseVM<DonutGaugeDefinition>
{
    /// <summary>
    /// Presets for the ring thickness; GetThickness turns them into 0.2, 0.5 and 0.8.
    /// </summary>
    public enum ThicknessMode
    {
        Thin,
        Normal,
        Thick
    }

    /// <summary>
    /// The Description attributes hold the display text for each sweep preset. The two 360° presets
    /// differ only in start angle.
    /// </summary>
    public enum SweepAngleMode
    {
        [System.ComponentModel.Description("180°")]
        A180,

        [System.ComponentModel.Description("270°")]
        A270,

        [System.ComponentModel.Description("360° (top)")]
        A360TOP,

        [System.ComponentModel.Description("360° (bottom)")]
        A360BOT,
    }

    public DonutGaugeDefinitionVM(DonutGaugeDefinition definition, IColorSwatchSource colorSource, IFontRepository fontRepository,
        IFontFamilySource fontFamilySource) : base(definition)
    {
        // The colours and the border thickness are edited as the pie gauge's are.
        FillColorProperty = new PropertyModeEditVM<Core.Theming.IColorPointer>(definition.FillColor,
            new ColorPointerPropertyEditVM(colorSource, definition.FillColor.Value),
            new[] { SettingMode.Manual, SettingMode.Inherit })
        {
            SetValueCommand = ChangeCommand<ModableValue<Core.Theming.IColorPointer>>((m, v) => (DonutGaugeDefinition)m.WithFillColor(v)),
        };

        SecondaryFillColorProperty = new PropertyModeEditVM<Core.Theming.IColorPointer>(definition.SecondaryFillColor,
            new ColorPointerPropertyEditVM(colorSource, definition.SecondaryFillColor.Value),
            new[] { SettingMode.Manual, SettingMode.Inherit })
        {
            SetValueCommand = ChangeCommand<ModableValue<Core.Theming.IColorPointer>>((m, v) => (DonutGaugeDefinition)m.WithSecondaryFillColor(v)),
        };

        BorderColorProperty = new PropertyModeEditVM<Core.Theming.IColorPointer>(definition.BorderColor,
            new ColorPointerPropertyEditVM(colorSource, definition.BorderColor.Value),
            new[] { SettingMode.Manual, SettingMode.Inherit })
        {
            SetValueCommand = ChangeCommand<ModableValue<Core.Theming.IColorPointer>>((m, v) => (DonutGaugeDefinition)m.WithBorderColor(v)),
        };

        // Border thickness accepts 0 to 10, stepping by 0.1 or by 1.0.
        BorderThicknessProperty = new DefaultPropertyEditVM<double>(new NumberPropertyEditVM(definition.BorderThickness)
        {
            SmallChange = 0.1,
            LargeChange = 1.0,
            MinValue = 0.0,
            MaxValue = 10.0,
        })
        {
            SetValueCommand = ChangeCommand<double>((m, v) => (DonutGaugeDefinition)m.WithBorderThickness(v)),
        };

        CornerStyleProperty = new DefaultPropertyEditVM<DonutCornerStyle>(new EnumPropertyEditVM<DonutCornerStyle>(definition.CornerStyle))
        {
            SetValueCommand = ChangeCommand<DonutCornerStyle>((m, v) => m.WithCornerStyle(v)),
        };

        FillModeProperty = new DefaultPropertyEditVM<DonutFillMode>(new EnumPropertyEditVM<DonutFillMode>(definition.FillMode))
        {
            SetValueCommand = ChangeCommand<DonutFillMode>((m, v) => m.WithFillMode(v)),
        };

        // The sweep and the thickness are offered as their presets.
        SweepAngleModeProperty = new DefaultPropertyEditVM<SweepAngleMode>(
            new EnumPropertyEditVM<SweepAngleMode>(GetSweepAngleMode(definition.SweepAngle, definition.StartAngle)))
        {
            // Picking a preset sets both the sweep angle and the start angle through
            // ApplySweepAngle.
            SetValueCommand = ChangeCommand<SweepAngleMode>(ApplySweepAngle),
        };

        ThicknessModeProperty = new DefaultPropertyEditVM<ThicknessMode>(new EnumPropertyEditVM<ThicknessMode>(GetThicknessMode(definition.Thickness)))
        {
            SetValueCommand = ChangeCommand<ThicknessMode>(ApplyThickness),
        };

        // Seeded from the label flag, so the font settings start visible only when the label is
        // shown.
        ShowFontSettingsProperty = definition.ShowLabel;
        ShowLabelProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(definition.ShowLabel))
        {
            SetValueCommand = ChangeCommand<bool>(ApplyShowLabel),
        };

        FontSettingsProperty = new FontSettingsContainerPropertyEditVM(definition.FontSettingsContainer, colorSource, fontRepository, fontFamilySource)
        {
            SetValueCommand = ChangeCommand<FontSettingsContainer>((m, v) => m.WithFontSettingsContainer(v)),
        };
    }

    public PropertyModeEditVM<Core.Theming.IColorPointer> BorderColorProperty { get; }

    public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

    public DefaultPropertyEditVM<DonutCornerStyle> CornerStyleProperty { get; }

    public PropertyModeEditVM<Core.Theming.IColorPointer> FillColorProperty { get; }

    public DefaultPropertyEditVM<DonutFillMode> FillModeProperty { get; }

    public FontSettingsContainerPropertyEditVM FontSettingsProperty { get; }

    public PropertyModeEditVM<Core.Theming.IColorPointer> SecondaryFillColorProperty { get; }

    public bool ShowFontSettingsProperty { get; set; }

    public DefaultPropertyEditVM<bool> ShowLabelProperty { get; }

    public DefaultPropertyEditVM<SweepAngleMode> SweepAngleModeProperty { get; }

    public DefaultPropertyEditVM<ThicknessMode> ThicknessModeProperty { get; }

    /// <summary>
    /// Classifies the stored angles. A sweep of 360 or more is A360BOT when the start angle is
    /// exactly 180, and A360TOP otherwise. A sweep from 270 up to 360 is A270, and anything
    /// smaller, such as 90, is A180. The start angle is checked only for full circles.
    /// </summary>
    public SweepAngleMode GetSweepAngleMode(double sweepAngle, double startAngle)
    {
        if (sweepAngle >= 360)
        {
            if (startAngle == 180)
                return SweepAngleMode.A360BOT;
            return SweepAngleMode.A360TOP;
        }
        if (sweepAngle >= 270)
            return SweepAngleMode.A270;
        return SweepAngleMode.A180;
    }

    /// <summary>
    /// Gives the sweep in degrees. Both 360 presets return 360, and a value outside the enum
    /// throws.
    /// </summary>
    public double GetSweepAngle(SweepAngleMode mode)
    {
        switch (mode)
        {
            case SweepAngleMode.A180:
                return 180;
            case SweepAngleMode.A270:
                return 270;
            case SweepAngleMode.A360TOP:
                return 360;
            case SweepAngleMode.A360BOT:
                return 360;
            default:
                throw new System.NotSupportedException($"Unsupported {nameof(SweepAngleMode)}: {mode}.");
        }
    }

    /// <summary>
    /// The thresholds equal the preset values, so 0.2, 0.5 and 0.8 map back to their own presets. A
    /// stored 0.65 shows as Normal and becomes 0.5 if Normal is chosen again.
    /// </summary>
    public ThicknessMode GetThicknessMode(double thickness)
    {
        if (thickness >= 0.8)
            return ThicknessMode.Thick;
        if (thickness >= 0.5)
            return ThicknessMode.Normal;
        return ThicknessMode.Thin;
    }

    public double GetThickness(ThicknessMode mode)
    {
        switch (mode)
        {
            case ThicknessMode.Thin:
                return 0.2;
            case ThicknessMode.Normal:
                return 0.5;
            case ThicknessMode.Thick:
                return 0.8;
            default:
                throw new System.NotSupportedException($"Unsupported {nameof(ThicknessMode)}: {mode}.");
        }
    }

    /// <summary>
    /// The sweep and thickness editors receive the derived presets, not the stored numbers.
    /// </summary>
    public override void UpdateValue(DonutGaugeDefinition definition)
    {
        FillColorProperty.UpdateValue(definition.FillColor);
        SecondaryFillColorProperty.UpdateValue(definition.SecondaryFillColor);
        BorderColorProperty.UpdateValue(definition.BorderColor);
        BorderThicknessProperty.UpdateValue(definition.BorderThickness);
        ShowLabelProperty.UpdateValue(definition.ShowLabel);
        CornerStyleProperty.UpdateValue(definition.CornerStyle);
        FillModeProperty.UpdateValue(definition.FillMode);
        SweepAngleModeProperty.UpdateValue(GetSweepAngleMode(definition.SweepAngle, definition.StartAngle));
        ThicknessModeProperty.UpdateValue(GetThicknessMode(definition.Thickness));
        FontSettingsProperty.UpdateValue(definition.FontSettingsContainer);
    }

    /// <summary>
    /// ShowFontSettingsProperty is a plain auto-property, so the change is announced by hand before
    /// the new definition is returned.
    /// </summary>
    DonutGaugeDefinition ApplyShowLabel(DonutGaugeDefinition m, bool v)
    {
        this.ShowFontSettingsProperty = v;
        this.OnPropertyChanged("ShowFontSettingsProperty");
        return m.WithShowLabel(v);
    }

    DonutGaugeDefinition ApplyThickness(DonutGaugeDefinition m, ThicknessMode v)
    {
        return m.WithThickness(GetThickness(v));
    }

    /// <summary>
    /// Centres partial sweeps on zero: A180 gives a start of -90 and A270 gives -135. Full circles
    /// start at 0 for top or at 180 for bottom. A start of 180 is what GetSweepAngleMode reads back
    /// as A360BOT.
    /// </summary>
    DonutGaugeDefinition ApplySweepAngle(DonutGaugeDefinition m, SweepAngleMode v)
    {
        double sweepAngle = GetSweepAngle(v);
        double halfAngle = sweepAngle / 2;
        double startAngle = -halfAngle;
        switch (v)
        {
            case SweepAngleMode.A360TOP:
                startAngle = 0;
                break;
            case SweepAngleMode.A360BOT:
                startAngle = 180;
                break;
        }
        return m.WithSweepAngle(sweepAngle).WithStartAngle(startAngle);
    }
}
