/*
 * Edits a FillConditionalDiscreteModifier through three editors: a calculated color with
 * conditions built by a CalculatedValueConditionFactory, a blending-mode select list, and a
 * value-source editor obtained from the view model factory. The calculated color reports changes
 * through the SetColor callback, which calls ChangeModifier directly, while blending mode and
 * value source go through ChangeCommand lambdas. UpdateFromModifier refreshes only the color and
 * blending mode; the value-source editor receives values through an observable created for this
 * modifier's key. Disposing the view model disposes that value-source editor.
 */
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class FillConditionalDiscreteModifierVM : ModifierImmutableBaseVM<FillConditionalDiscreteModifier>, IDisposable
    {
        private readonly IBlendingModesRepository _blendingModes;

        public FillConditionalDiscreteModifierVM(FillConditionalDiscreteModifier modifier,
            IColorSwatchSource colorSource,
            IFontRepository fontRepository,
            IFontFamilySource fontFamilySource,
            PageObjectKey pageObjectKey,
            IProjectPipeline projectPipeline,
            IViewModelFactory viewModelFactory,
            IModifierValueSourceObserverFactory modifierValueSourceObserverFactory,
            IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline,
            IResultInspector resultInspector) : base(modifier)
        {
            _blendingModes = BlendingModesRepository.Instance;

            // Most constructor arguments pass straight into this editor and its condition factory;
            // none of the constructor arguments is kept in a field.
            CalculatedColorProperty = new CalculatedValuePropertyEditVM<IColorPointer>(modifier.CalculatedValue, SetColor,
                modifier.ModifierCore.Key,
                new CalculatedValueConditionFactory(projectPipeline, commands, colorSource, fontRepository, fontFamilySource),
                projectPipeline,
                commands,
                selectionPipeline,
                resultInspector);
            // Loads the current calculated value through the same UpdateValue call that
            // UpdateFromModifier makes on later changes.
            CalculatedColorProperty.UpdateValue(modifier.CalculatedValue);

            // Deferred query, re-evaluated on each enumeration; options are labelled by blending
            // mode Name.
            IEnumerable<OptionVM<BlendingModeDefinition>> modeItems = _blendingModes.Modes
                .Select(m => OptionVM.Create(m, m.BlendingMode.Name));
            BlendingModeProperty = new DefaultPropertyEditVM<BlendingModeDefinition>
                    (new SelectPropertyEditVM<BlendingModeDefinition>(_blendingModes.ResolveReference(modifier.BlendingModeKey),
                        modeItems))
                {SetValueCommand = ChangeCommand<BlendingModeDefinition>((m, v) => m.WithBlendingMode(v.Id))};

            // The observable is created from this modifier's key and handed to the value-source
            // editor with the page object key, which is how that editor gets updates instead of
            // through UpdateFromModifier.
            IObservable<ValueSource> valueSourceObserver = modifierValueSourceObserverFactory.Create(modifier.GetKey());
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(vm => vm.Set(pageObjectKey, valueSourceObserver));
            ValueSourceProperty.SetValueCommand = ChangeCommand<ValueSource>((m, v) => m.WithValueSource(v));
        }

        public DefaultPropertyEditVM<BlendingModeDefinition> BlendingModeProperty { get; }

        public CalculatedValuePropertyEditVM<IColorPointer> CalculatedColorProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }

        /// <summary>
        /// Callback given to the calculated-color editor; it replaces the modifier's entire
        /// calculated value with the editor's result.
        /// </summary>
        private void SetColor(CalculatedValue<IColorPointer> color)
        {
            ChangeModifier(x => x.WithCalculatedValue(color));
        }

        /// <summary>
        /// Only the value-source editor is disposed; the other editors are not released here.
        /// </summary>
        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        protected override void UpdateFromModifier(FillConditionalDiscreteModifier modifier,
            IModifierResult modifierResult)
        {
            CalculatedColorProperty.UpdateValue(modifier.CalculatedValue);

            BlendingModeProperty.UpdateValue(_blendingModes.ResolveReference(modifier.BlendingModeKey));
        }
    }
}
