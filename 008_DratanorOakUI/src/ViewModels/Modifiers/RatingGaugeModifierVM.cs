/*
 * Edits a rating gauge through child editors built from the first modifier. Each child's command
 * uses ChangeCommand to produce a new modifier through the matching With method.
 * UpdateFromModifier pushes a modifier's fields back into every child except the value source
 * panel. That panel comes from the view-model factory, holds an observer keyed by this modifier,
 * and is released in Dispose.
 */
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for a rating gauge: the icon and how many are shown, their colours, the value range
    /// and value source, margin and alignment; each edit produces a new modifier through its With
    /// method.
    /// </summary>
    public sealed class RatingGaugeModifierVM : ModifierImmutableBaseVM<RatingGaugeModifier>, IDisposable
    {
        public RatingGaugeModifierVM(IColorSwatchSource colorSource, RatingGaugeModifier modifier, PageObjectKey pageObjectKey,
            IStatefulCommandHandlerContainer commands, IViewModelFactory viewModelFactory,
            IModifierValueSourceObserverFactory modifierValueSourceObserverFactory) : base(modifier)
        {
            // The icon editor draws from the shared IconRepository instance and is given the
            // command container passed in.
            IconProperty = new DefaultPropertyEditVM<IconKey>(new IconPropertyEditVM(IconRepository.Instance, modifier.IconKey, false, commands))
            {
                SetValueCommand = ChangeCommand<IconKey>((m, v) => m.WithIconKey(v))
            };
            // The number of icons shown is limited to 1 through 10.
            IconCountProperty = new DefaultPropertyEditVM<int>(new IntegerPropertyEditVM(modifier.IconCount) { MinValue = 1, MaxValue = 10 })
            {
                SetValueCommand = ChangeCommand<int>((m, v) => m.WithIconCount(v))
            };
            // Both colours offer Manual and Inherit, and send the modable value so that a mode
            // switch alone is an edit.
            PrimaryColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.PrimaryColor,
                new ColorPointerPropertyEditVM(colorSource, modifier.PrimaryColor.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>((m, v) => m.WithPrimaryColor(v))
            };
            SecondaryColorProperty = new PropertyModeEditVM<IColorPointer>(modifier.SecondaryColor,
                new ColorPointerPropertyEditVM(colorSource, modifier.SecondaryColor.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>((m, v) => m.WithSecondaryColor(v))
            };
            // Min and max offer Automatic and Manual, not Manual and Inherit as most other
            // settings here do. Automatic is listed first.
            MinProperty = new PropertyModeEditVM<double>(modifier.Min, new NumberPropertyEditVM(modifier.Min.Value), SettingMode.Automatic, SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand<ModableValue<double>>((m, v) => m.WithMin(v))
            };
            MaxProperty = new PropertyModeEditVM<double>(modifier.Max, new NumberPropertyEditVM(modifier.Max.Value), SettingMode.Automatic, SettingMode.Manual)
            {
                SetValueCommand = ChangeCommand<ModableValue<double>>((m, v) => m.WithMax(v))
            };
            // The observer is keyed by this modifier, so the value source panel follows only this
            // modifier's value source; the panel is released in Dispose.
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifier.GetKey());
            // The factory creates the panel, and the initialiser calls Set with the page object
            // key and this modifier's observer.
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => x.Set(pageObjectKey, valueSourceObserver));
            // The command is set after creation because the factory, not an object initialiser,
            // builds the panel.
            ValueSourceProperty.SetValueCommand = ChangeCommand<ValueSource>((m, v) => m.WithValueSource(v));
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };
            // Both alignments offer only Manual and Inherit.
            HorizontalAlignmentProperty = new PropertyModeEditVM<HorizontalAlignment>(modifier.HorizontalAlignment,
                new HorizontalAlignmentPropertyEditVM(modifier.HorizontalAlignment.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<HorizontalAlignment>>((m, v) => m.WithHorizontalAlignment(v))
            };
            VerticalAlignmentProperty = new PropertyModeEditVM<VerticalAlignment>(modifier.VerticalAlignment,
                new VerticalAlignmentPropertyEditVM(modifier.VerticalAlignment.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<VerticalAlignment>>((m, v) => m.WithVerticalAlignment(v))
            };
        }

        public PropertyModeEditVM<HorizontalAlignment> HorizontalAlignmentProperty { get; }

        public DefaultPropertyEditVM<int> IconCountProperty { get; }

        public DefaultPropertyEditVM<IconKey> IconProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public PropertyModeEditVM<double> MaxProperty { get; }

        public PropertyModeEditVM<double> MinProperty { get; }

        public PropertyModeEditVM<IColorPointer> PrimaryColorProperty { get; }

        public PropertyModeEditVM<IColorPointer> SecondaryColorProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        public PropertyModeEditVM<VerticalAlignment> VerticalAlignmentProperty { get; }

        /// <summary>
        /// Only the value source panel owns something to release.
        /// </summary>
        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        protected override void UpdateFromModifier(RatingGaugeModifier modifier, IModifierResult modifierResult)
        {
            IconProperty.UpdateValue(modifier.IconKey);
            IconCountProperty.UpdateValue(modifier.IconCount);
            PrimaryColorProperty.UpdateValue(modifier.PrimaryColor);
            SecondaryColorProperty.UpdateValue(modifier.SecondaryColor);
            // Here min and max get only the modable value, unlike the gauge editor, which also
            // passes the plain value and a flag.
            MinProperty.UpdateValue(modifier.Min);
            MaxProperty.UpdateValue(modifier.Max);
            MarginProperty.UpdateValue(modifier.Margin);
            HorizontalAlignmentProperty.UpdateValue(modifier.HorizontalAlignment);
            VerticalAlignmentProperty.UpdateValue(modifier.VerticalAlignment);
        }
    }
}
