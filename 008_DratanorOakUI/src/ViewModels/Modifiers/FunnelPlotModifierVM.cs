/*
 * Edits a funnel plot modifier's fill color, label placement and margin. Each editor's command
 * maps the current modifier and the edited value to a new modifier through a With method, and
 * UpdateFromModifier writes later modifier values back into the three editors.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class FunnelPlotModifierVM : ModifierImmutableBaseVM<FunnelPlotModifier>
    {
        public FunnelPlotModifierVM(IColorSwatchSource colorSource, FunnelPlotModifier modifier)
            : base(modifier)
        {
            var colorEditor = new ColorPointerPropertyEditVM(colorSource, modifier.FillColor);
            FillColorProperty = new DefaultPropertyEditVM<IColorPointer>(colorEditor)
            {
                SetValueCommand = this.ChangeCommand<IColorPointer>((m, v) => m.WithFillColor(v))
            };

            // The label placement editor offers just two choices: no label, or a label centered
            // inside the funnel segment.
            var availableLabelPlacements = new Core.Plotting.ILabelPlacement[]
            {
                Core.Plotting.LabelPlacementNone.Instance,
                Core.Plotting.LabelPlacementInside.Center,
            };

            // The editor starts from the label stored in LabelSetting, and UpdateFromModifier
            // refreshes it from the same place.
            LabelPlacementProperty =
                new LabelPlacementPropertyEditVM(modifier.LabelSetting.Label, availableLabelPlacements)
                {
                    SetValueCommand = this.ChangeCommand<Core.Plotting.ILabelPlacement>((m, v) => m.WithLabelPlacement(v))
                };


            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = this.ChangeCommand<Core.Modification.ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };
        }

        public DefaultPropertyEditVM<IColorPointer> FillColorProperty { get; }
        public LabelPlacementPropertyEditVM LabelPlacementProperty { get; }
        public MarginPropertyEditVM MarginProperty { get; }


        /// <summary>
        /// The modifier result is not used; only the three values stored on the modifier are copied
        /// into the editors.
        /// </summary>
        protected override void UpdateFromModifier(FunnelPlotModifier modifier, Core.Processes.Observers.IModifierResult modifierResult)
        {
            FillColorProperty.UpdateValue(modifier.FillColor);
            MarginProperty.UpdateValue(modifier.Margin);
            LabelPlacementProperty.UpdateValue(modifier.LabelSetting.Label);
        }
    }
}
