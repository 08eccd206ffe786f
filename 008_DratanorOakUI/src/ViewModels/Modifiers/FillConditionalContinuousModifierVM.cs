/*
 * Builds its editors in the constructor from the given modifier and a page object key. The fill
 * selector and the enum and select editors take their values from each new modifier in
 * UpdateFromModifier. The value source editor, in contrast, is bound at construction to an
 * observer keyed by this modifier and follows that observer on its own. Every edit yields a new
 * modifier through a With call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for a fill that blends continuously with a value: its colours (two colours or a colour
    /// scheme), blend direction, blending mode and value source; each edit produces a new modifier
    /// through its With method.
    /// </summary>
    public sealed class FillConditionalContinuousModifierVM : ModifierImmutableBaseVM<FillConditionalContinuousModifier>, IDisposable
    {
        private readonly IBlendingModesRepository _blendingModes;

        public FillConditionalContinuousModifierVM(IColorSwatchSource colorSource, IColorSchemeResolver colorSchemeResolver,
            IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory,
            IModifierValueSourceObserverFactory modifierValueSourceObserverFactory,
            FillConditionalContinuousModifier modifier, PageObjectKey pageObjectKey) : base(modifier)
        {
            // The blending modes always come from the shared repository instance, not from a
            // constructor argument.
            _blendingModes = BlendingModesRepository.Instance;

            // The fill selector reports changes through a callback that calls ChangeModifier
            // directly instead of through an ICommand.
            FillProperty = new ModableContinuousColorSelectorVM(modifier.Fill, colorSource, colorSchemeResolver, projectPipeline,
                fill => ChangeModifier(m => m.WithFill(fill)));

            DirectionProperty = new DefaultPropertyEditVM<BlendDirection>(new EnumPropertyEditVM<BlendDirection>(modifier.Direction))
            {
                SetValueCommand = ChangeCommand<BlendDirection>((m, v) => m.WithDirection(v))
            };

            // Lists every mode from the shared repository, labelled by its name, as the plain
            // fill does.
            IEnumerable<OptionVM<BlendingModeDefinition>> modeItems = _blendingModes.Modes
                .Select(m => OptionVM.Create(m, m.BlendingMode.Name));
            // The stored key is resolved to a full definition for display, while an edit saves
            // only the chosen definition's Id back into the modifier.
            BlendingModeProperty = new DefaultPropertyEditVM<BlendingModeDefinition>
                    (new SelectPropertyEditVM<BlendingModeDefinition>(_blendingModes.ResolveReference(modifier.BlendingModeKey), modeItems))
                {SetValueCommand = ChangeCommand<BlendingModeDefinition>((m, v) => m.WithBlendingMode(v.Id))};

            // This observer follows the value source of this modifier, found by the modifier's
            // key.
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifier.GetKey());
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => x.Set(pageObjectKey, valueSourceObserver));
            // Picking a source sends it through WithValueSource, in the same way as the other
            // edits.
            ValueSourceProperty.SetValueCommand = ChangeCommand<ValueSource>((m, v) => m.WithValueSource(v));
        }

        public DefaultPropertyEditVM<BlendingModeDefinition> BlendingModeProperty { get; }

        public DefaultPropertyEditVM<BlendDirection> DirectionProperty { get; }

        public ModableContinuousColorSelectorVM FillProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        /// <summary>
        /// Disposes the two child editors that are themselves disposable.
        /// </summary>
        public void Dispose()
        {
            FillProperty.Dispose();
            ValueSourceProperty.Dispose();
        }

        /// <summary>
        /// The value source editor is not refreshed here; it follows the observer it was bound to.
        /// </summary>
        protected override void UpdateFromModifier(FillConditionalContinuousModifier modifier, IModifierResult modifierResult)
        {
            FillProperty.UpdateFromSource(modifier.Fill);
            DirectionProperty.UpdateValue(modifier.Direction);
            BlendingModeProperty.UpdateValue(_blendingModes.ResolveReference(modifier.BlendingModeKey));
        }
    }
}
