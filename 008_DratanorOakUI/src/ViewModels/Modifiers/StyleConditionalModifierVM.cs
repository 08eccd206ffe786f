/*
 * Edits a conditional style modifier through two view-models. One picks the value source and
 * watches it through an observer made for this modifier's key. The other edits the calculated
 * style value and its conditions. Value-source changes go out through a SetValueCommand.
 * Calculated-value changes go out through the SetFontSettings callback into ChangeModifier.
 * UpdateFromModifier refreshes the calculated-value editor, and Dispose releases the value-source
 * view-model.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class StyleConditionalModifierVM : ModifierImmutableBaseVM<StyleConditionalModifier>, IDisposable
    {
        public StyleConditionalModifierVM(StyleConditionalModifier modifier, IColorSwatchSource colorSource,
            IFontRepository fontRepository, IFontFamilySource fontFamilySource, PageObjectKey pageObjectKey,
            IProjectPipeline projectPipeline, IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline, IResultInspector resultInspector, IViewModelFactory viewModelFactory,
            IModifierValueSourceObserverFactory modifierValueSourceObserverFactory) : base(modifier)
        {
            // The observer is created from this modifier's key before the view-model exists,
            // because it has to be handed to Set inside the factory callback.
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifier.GetKey());
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x =>
            {
                x.Set(pageObjectKey, valueSourceObserver);
            });
            // The command is assigned after the factory returns, outside the initializer callback.
            // It routes a chosen ValueSource to WithValueSource.
            ValueSourceProperty.SetValueCommand =
                ChangeCommand<ValueSource>((m, v) => m.WithValueSource(v));
            // This editor takes no SetValueCommand. Edits come back through the SetFontSettings
            // delegate, together with the modifier core's key and a condition factory built from
            // the colour, font and pipeline services.
            CalculatedValueStyleContainerProperty = new CalculatedValuePropertyEditVM<CalculatedValueStyleContainer>(
                modifier.CalculatedValue, SetFontSettings, modifier.ModifierCore.Key,
                new CalculatedValueConditionFactory(projectPipeline, commands, colorSource, fontRepository,
                    fontFamilySource), projectPipeline, commands, selectionPipeline, resultInspector);
            // The calculated value is passed both to the constructor and to UpdateValue right
            // after it, so the editor has gone through its update path once before any refresh
            // from the base class.
            CalculatedValueStyleContainerProperty.UpdateValue(modifier.CalculatedValue);
        }

        public CalculatedValuePropertyEditVM<CalculatedValueStyleContainer> CalculatedValueStyleContainerProperty
        {
            get;
        }

        public SourceValueServiceVM ValueSourceProperty { get; }

        /// <summary>
        /// Wraps the edited calculated value in a ChangeModifier call, which applies
        /// WithCalculatedValue to the current modifier.
        /// </summary>
        private void SetFontSettings(CalculatedValue<CalculatedValueStyleContainer> fontSettings)
        {
            ChangeModifier(x => x.WithCalculatedValue(fontSettings));
        }

        /// <summary>
        /// Releases only the value-source view-model that was given the observer in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        /// <summary>
        /// Only the calculated-value editor is refreshed here, and modifierResult is not read.
        /// </summary>
        protected override void UpdateFromModifier(StyleConditionalModifier modifier, IModifierResult modifierResult)
        {
            CalculatedValueStyleContainerProperty.UpdateValue(modifier.CalculatedValue);
        }
    }
}
