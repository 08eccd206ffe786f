/*
 * Edits a Harvey ball through a set of child editors built from the first modifier. Each child's
 * command uses ChangeCommand to turn the current modifier into a new one through the matching With
 * method. The steps are the only list. A read-only wrapper exposes them. UpdateSteps keeps one
 * editor per step, rebuilding the list only when the step keys change. UpdateFromModifier
 * refreshes every child except the value source panel. That panel holds an observer and must be
 * released through Dispose.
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
    /// Editor for a Harvey ball: its colours, border, steps (how many, and the value at which each
    /// is reached), value source, size, margin and placement; each edit produces a new modifier
    /// through its With method.
    /// </summary>
    public sealed class HarveyBallModifierVM : ModifierImmutableBaseVM<HarveyBallModifier>, IDisposable
    {
        /// <summary>
        /// Backs Steps. Only UpdateSteps changes it, so the view sees rebuilds only when the set of
        /// step keys changes.
        /// </summary>
        private readonly ObservableCollection<HarveyBallStepVM> _steps = new();

        public HarveyBallModifierVM(IColorSwatchSource colorSource, HarveyBallModifier modifier, PageObjectKey pageObjectKey,
            IViewModelFactory viewModelFactory, IModifierValueSourceObserverFactory modifierValueSourceObserverFactory)
            : base(modifier)
        {
            // Both colours offer Manual and Inherit, and send the whole modable value so that a
            // mode change is an edit too.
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
            // Border visibility is a plain bool with no mode, so it cannot be inherited.
            ShowBorderProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(modifier.ShowBorder))
            {
                SetValueCommand = ChangeCommand<bool>((m, v) => m.WithShowBorder(v))
            };
            // The denominator is the number of steps after the empty one; the modifier keeps the
            // steps whose fraction stays.
            DenominatorProperty = new DefaultPropertyEditVM<int>(new IntegerPropertyEditVM(GetDenominator(modifier)) { MinValue = 2, MaxValue = 8 })
            {
                // The editor limits the denominator to 2 through 8. Sending a new count asks the
                // modifier to rebuild its steps. The next UpdateFromModifier then sees new keys
                // and rebuilds the step editors.
                SetValueCommand = ChangeCommand<int>((m, v) => m.WithSteps(v))
            };
            // The wrapper shares _steps, so adds and clears made by UpdateSteps show through it.
            Steps = new ReadOnlyObservableCollection<HarveyBallStepVM>(_steps);
            // Fills the step editors from the first modifier so that Steps is populated before any
            // update arrives.
            UpdateSteps(modifier);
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
                // Width and height send their size mode along with the value.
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
            // Placement is a plain value with no mode, edited by the adorner placement editor.
            PlacementProperty = new DefaultPropertyEditVM<LayoutPlacementSettings>(new AdornerPlacementPropertyEditVM(modifier.LayoutPlacementSettings))
            {
                SetValueCommand = ChangeCommand<LayoutPlacementSettings>((m, v) => m.WithLayoutPlacementSettings(v))
            };
        }

        public DefaultPropertyEditVM<int> DenominatorProperty { get; }

        public SizePropertyModeEditVM HeightProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public DefaultPropertyEditVM<LayoutPlacementSettings> PlacementProperty { get; }

        public PropertyModeEditVM<IColorPointer> PrimaryColorProperty { get; }

        public PropertyModeEditVM<IColorPointer> SecondaryColorProperty { get; }

        public DefaultPropertyEditVM<bool> ShowBorderProperty { get; }

        public ReadOnlyObservableCollection<HarveyBallStepVM> Steps { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Only the value source panel owns something to release.
        /// </summary>
        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        protected override void UpdateFromModifier(HarveyBallModifier modifier, IModifierResult modifierResult)
        {
            PrimaryColorProperty.UpdateValue(modifier.PrimaryColor);
            SecondaryColorProperty.UpdateValue(modifier.SecondaryColor);
            ShowBorderProperty.UpdateValue(modifier.ShowBorder);
            // The denominator is recomputed from the steps rather than stored, so it always
            // matches the step list just received.
            DenominatorProperty.UpdateValue(GetDenominator(modifier));
            UpdateSteps(modifier);
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            PlacementProperty.UpdateValue(modifier.LayoutPlacementSettings);
        }

        /// <summary>
        /// Empty or default steps give 0, which is below the editor's minimum of 2. Otherwise the
        /// value is read from the first step's key alone. For example, a first key with denominator
        /// 4 shows 4.
        /// </summary>
        private static int GetDenominator(HarveyBallModifier modifier) =>
            modifier.Steps.IsDefaultOrEmpty ? 0 : (int)modifier.Steps[0].Key.Denominator;

        /// <summary>
        /// Keeps one step editor per step; a step editor sends its step, which replaces the step
        /// of the same fraction. The computed step values are not known here, so automatic steps
        /// show none.
        /// </summary>
        private void UpdateSteps(HarveyBallModifier modifier)
        {
            // The count test must come first. Indexing modifier.Steps[i] inside Where is only in
            // range when both lists have the same length. Example: going from 4 to 3 steps changes
            // the count and rebuilds. A value edit keeps every key, so the editors are reused.
            if (_steps.Count != modifier.Steps.Length || _steps.Where((x, i) => !x.Step.Key.Equals(modifier.Steps[i].Key)).Any())
            {
                _steps.Clear();
                foreach (var step in modifier.Steps)
                {
                    // Each step editor's command maps over the steps of the modifier it is given.
                    // It replaces only the step whose key equals the sent step's key, and keeps
                    // the order and all other steps.
                    _steps.Add(new HarveyBallStepVM(step.Key)
                    {
                        SetValueCommand = new RelayCommand<HarveyBallStep>(v => ChangeModifier(m => m.WithSteps(m.Steps.Select(x => x.Key.Equals(v.Key) ? v : x).ToImmutableArray())))
                    });
                }
            }
            // The indices line up because the list was either just rebuilt or matched key by key
            // above.
            for (int i = 0; i < _steps.Count; i++)
            {
                _steps[i].UpdateValueFromSource(modifier.Steps[i], double.NaN);
            }
        }
    }
}
