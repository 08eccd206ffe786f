/*
 * Builds the property editors for a flag modifier's settings: width, height, value source,
 * placement, margin and what happens when no match is found. Each editor gets a SetValueCommand
 * whose lambda takes the current modifier and the edited value and returns a new modifier through
 * one of its With methods, so edits produce replacement modifiers instead of changing this one.
 * When a changed modifier comes back, UpdateFromModifier pushes its values into the editors. The
 * value source editor is created through the view model factory and is disposed with this view
 * model.
 */
using System;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class FlagModifierVM : ModifierImmutableBaseVM<FlagModifier>, IDisposable
    {
        public FlagModifierVM(
            FlagModifier modifier,
            PageObjectKey pageObjectKey,
            IViewModelFactory viewModelFactory,
            IModifierValueSourceObserverFactory modifierValueSourceObserverFactory)
            : base(modifier)
        {
            // Width is edited in steps of 1, or 5 for a large change, within 1 to 1000; the height
            // editor below uses the same limits.
            var widthEditor = new SizePropertyEditVM(modifier.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            };

            // The mode editor wraps the numeric editor and works on the full ModableValue, so the
            // command receives both the number and its SizeSettingMode.
            WidthProperty = new SizePropertyModeEditVM(modifier.Width, widthEditor)
            {
                SetValueCommand = this.ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithWidth(v))
            };

            var heightEditor = new SizePropertyEditVM(modifier.Height.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            };

            HeightProperty = new SizePropertyModeEditVM(modifier.Height, heightEditor)
            {
                SetValueCommand = this.ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithHeight(v))
            };

            // The observer is created from this modifier's key, which ties the value source editor
            // to this modifier.
            var modifierKey = modifier.GetKey();
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifierKey);

            // The factory's configure callback gives the editor the page object key and observer;
            // its SetValueCommand is assigned on the next line.
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => { x.Set(pageObjectKey, valueSourceObserver); });
            ValueSourceProperty.SetValueCommand = this.ChangeCommand<ValueSource>((m, v) => m.WithValueSource(v));

            var placementEditor = new AdornerPlacementPropertyEditVM(modifier.LayoutPlacementSettings);
            PlacementProperty = new DefaultPropertyEditVM<LayoutPlacementSettings>(placementEditor)
            {
                SetValueCommand = this.ChangeCommand<LayoutPlacementSettings>((m, v) => m.WithLayoutPlacementSettings(v))
            };

            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = this.ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };

            // Only two no-match behaviours are offered: ShowText and ShowAsEmpty.
            var optionEditor =
                new EnumPropertyEditVM<FlagModifier.FlagNoMatchBehavior>(modifier.NoMatchBehavior, new[]
                {
                    EnumPropertyEditVM.CreateOption(FlagModifier.FlagNoMatchBehavior.ShowText),
                    EnumPropertyEditVM.CreateOption(FlagModifier.FlagNoMatchBehavior.ShowAsEmpty)
                });

            NoMatchBehaviorProperty = new DefaultPropertyEditVM<FlagModifier.FlagNoMatchBehavior>(optionEditor)
            {
                SetValueCommand = ChangeCommand<FlagModifier.FlagNoMatchBehavior>((f, v) => f.WithNoMatchBehavior(v))
            };
        }

        public SizePropertyModeEditVM HeightProperty { get; }
        public MarginPropertyEditVM MarginProperty { get; }
        public DefaultPropertyEditVM<FlagModifier.FlagNoMatchBehavior> NoMatchBehaviorProperty { get; }
        public DefaultPropertyEditVM<LayoutPlacementSettings> PlacementProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }
        public SizePropertyModeEditVM WidthProperty { get; }


        /// <summary>
        /// Releases the value source editor, which this view model created through the factory in
        /// the constructor.
        /// </summary>
        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        /// <summary>
        /// Five editors are refreshed from the new modifier; the value source editor is not updated
        /// here and the modifier result is not read.
        /// </summary>
        protected override void UpdateFromModifier(FlagModifier modifier, IModifierResult modifierResult)
        {
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);

            MarginProperty.UpdateValue(modifier.Margin);

            PlacementProperty.UpdateValue(modifier.LayoutPlacementSettings);
            NoMatchBehaviorProperty.UpdateValue(modifier.NoMatchBehavior);
        }
    }
}
