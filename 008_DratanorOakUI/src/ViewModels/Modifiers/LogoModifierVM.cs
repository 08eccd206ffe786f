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
    /// Editor for a logo modifier: its value source, size, margin and placement; each edit produces
    /// a new modifier through its With method. Which logo shows for which value is the modifier's
    /// calculated value, edited through the logo suggestions (<c>LogoSuggestionVM</c>, with its
    /// image preview).
    /// </summary>
    public sealed class LogoModifierVM : ModifierImmutableBaseVM<LogoModifier>, IDisposable
    {
        public LogoModifierVM(LogoModifier modifier, PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands,
            ILogoResolver logoResolver, IViewModelFactory viewModelFactory, IModifierValueSourceObserverFactory modifierValueSourceObserverFactory)
            : base(modifier)
        {
            // The observer is keyed by this modifier, so the value source panel follows only this
            // modifier's value source; the panel is released in Dispose.
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifier.GetKey());
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => x.Set(pageObjectKey, valueSourceObserver));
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
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };
            PlacementProperty = new DefaultPropertyEditVM<LayoutPlacementSettings>(new AdornerPlacementPropertyEditVM(modifier.LayoutPlacementSettings))
            {
                SetValueCommand = ChangeCommand<LayoutPlacementSettings>((m, v) => m.WithLayoutPlacementSettings(v))
            };
        }

        public SizePropertyModeEditVM HeightProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public DefaultPropertyEditVM<LayoutPlacementSettings> PlacementProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        protected override void UpdateFromModifier(LogoModifier modifier, IModifierResult modifierResult)
        {
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            PlacementProperty.UpdateValue(modifier.LayoutPlacementSettings);
        }
    }
}
