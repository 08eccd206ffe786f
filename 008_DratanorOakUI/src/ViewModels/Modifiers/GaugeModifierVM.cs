/*
 * Builds one child editor for each gauge setting from the first modifier. Each child's
 * SetValueCommand is wired through ChangeCommand, so an edit turns the modifier it is given into a
 * new one with that field replaced. UpdateFromModifier runs the other way and pushes a modifier's
 * fields back into the children. It refreshes every child except the value source panel. That
 * panel comes from the view-model factory and holds an observer, so the owner must call Dispose.
 */
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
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
    /// Editor for a gauge: its definition (the gauge's own look, edited by the editor the gauge
    /// definition factory gives), value range and value source, size, margin and alignment; each
    /// edit produces a new modifier.
    /// </summary>
    public sealed class GaugeModifierVM : ModifierImmutableBaseVM<GaugeModifier>, IDisposable
    {
        /// <summary>
        /// The type of the definition editor is chosen by the gauge definition factory from the
        /// current definition. The constructor therefore makes no assumption about it beyond
        /// IPropertyEditVM.
        /// </summary>
        public GaugeModifierVM(IColorSwatchSource colorSource, GaugeModifier modifier, IGaugeDefinitionViewModelFactory gaugeDefinitionFactory,
            PageObjectKey pageObjectKey, IViewModelFactory viewModelFactory, IModifierValueSourceObserverFactory modifierValueSourceObserverFactory,
            IThumbnailGenerator thumbnailGenerator, IFontFamilySource fontFamilySource) : base(modifier)
        {
            // The modifier has no With method for its definition, so a new one is built around it.
            GaugeDefinitionProperty = gaugeDefinitionFactory.CreateViewModel(modifier.GaugeDefinition, colorSource, fontFamilySource);
            // Every field except the definition is copied from m. The arguments must stay in the
            // order of the GaugeModifier constructor, or two fields of the same type could
            // silently swap.
            GaugeDefinitionProperty.SetValueCommand = ChangeCommand<IGaugeDefinition>((m, v) =>
                new GaugeModifier(m.ModifierCore, v, m.Min, m.Max, m.Width, m.Height, m.Margin, m.ValueSource, m.HorizontalAlignment, m.VerticalAlignment));
            // The empty and the full segment mark the lower and the upper end of the range, as for
            // the Harvey ball's steps.
            MinProperty = new GaugeMinMaxPropertyEditVM(AbstractIcons.D01OneHalfCirclepie24, AbstractIcons.D00OfTheIndividualSeventhDirectionsOfSpace, new NumberPropertyEditVM(modifier.Min.Value), modifier.Min)
            {
                SetValueCommand = ChangeCommand<ModableValue<double>>((m, v) => m.WithMin(v))
            };
            // Mirrors MinProperty, but uses the full-segment icons and writes through WithMax.
            MaxProperty = new GaugeMinMaxPropertyEditVM(AbstractIcons.D03FullCirclepie48, AbstractIcons.C111OfTheIndividualSeventhDirectionsOfSpace, new NumberPropertyEditVM(modifier.Max.Value), modifier.Max)
            {
                SetValueCommand = ChangeCommand<ModableValue<double>>((m, v) => m.WithMax(v))
            };
            // The observer is keyed by this modifier, so the value source panel follows only this
            // modifier's value source; the panel is released in Dispose.
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifier.GetKey());
            // The factory creates the panel, and the initialiser calls Set with the page object
            // key and this modifier's observer.
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => x.Set(pageObjectKey, valueSourceObserver));
            // The command is set after creation because the factory builds the object, so an
            // object initialiser cannot be used here.
            ValueSourceProperty.SetValueCommand = ChangeCommand<ValueSource>((m, v) => m.WithValueSource(v));
            // Same size limits as the other modifiers: a step of 1 or 5, and a range of 1 to 1000.
            WidthProperty = new SizePropertyModeEditVM(modifier.Width, new SizePropertyEditVM(modifier.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                // The width is sent together with its size mode, so switching the mode alone also
                // produces a new modifier.
                SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithWidth(v))
            };
            HeightProperty = new SizePropertyModeEditVM(modifier.Height, new SizePropertyEditVM(modifier.Height.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithHeight(v))
            };
            // The margin editor is built directly from the modable value, so no separate value
            // editor is needed.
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

        public IPropertyEditVM<IGaugeDefinition> GaugeDefinitionProperty { get; }

        public SizePropertyModeEditVM HeightProperty { get; }

        public PropertyModeEditVM<HorizontalAlignment> HorizontalAlignmentProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public GaugeMinMaxPropertyEditVM MaxProperty { get; }

        public GaugeMinMaxPropertyEditVM MinProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        public PropertyModeEditVM<VerticalAlignment> VerticalAlignmentProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Only the value source panel owns something to release, so it is the only child disposed.
        /// </summary>
        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        protected override void UpdateFromModifier(GaugeModifier modifier, IModifierResult modifierResult)
        {
            GaugeDefinitionProperty.UpdateValue(modifier.GaugeDefinition);
            // Min and max get both the modable value and its plain value, unlike the other
            // children, which get only one argument.
            MinProperty.UpdateValue(modifier.Min, modifier.Min.Value, true);
            MaxProperty.UpdateValue(modifier.Max, modifier.Max.Value, true);
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            HorizontalAlignmentProperty.UpdateValue(modifier.HorizontalAlignment);
            VerticalAlignmentProperty.UpdateValue(modifier.VerticalAlignment);
        }
    }
}
