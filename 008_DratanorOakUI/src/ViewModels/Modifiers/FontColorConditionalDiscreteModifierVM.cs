/*
 * Edits a conditional discrete font color modifier through two editors: one for the calculated
 * color and one for the value source. Color edits go through the SetColor callback, which hands
 * ChangeModifier a lambda that builds a modifier carrying the new CalculatedValue.
 * UpdateFromModifier then feeds later modifier values back into the color editor. The value source
 * editor is created through the view model factory and released in Dispose.
 */
using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Calculations;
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
    public sealed class
        FontColorConditionalDiscreteModifierVM : ModifierImmutableBaseVM<FontColorConditionalDiscreteModifier>, IDisposable
    {
        public FontColorConditionalDiscreteModifierVM(
            FontColorConditionalDiscreteModifier modifier,
            IColorSwatchSource colorSource,
            IFontRepository fontRepository,
            IFontFamilySource fontFamilySource,
            PageObjectKey pageObjectKey,
            IProjectPipeline projectPipeline,
            IViewModelFactory viewModelFactory,
            IModifierValueSourceObserverFactory modifierValueSourceObserverFactory,
            IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline,
            IResultInspector resultInspector)
            : base(modifier)
        {
            // The editor is given SetColor as its setter, the modifier core key, and a condition
            // factory built from the pipeline, commands and the color, font and font family
            // sources.
            CalculatedColorProperty = new CalculatedValuePropertyEditVM<IColorPointer>(modifier.CalculatedValue, SetColor,
                modifier.ModifierCore.Key, new CalculatedValueConditionFactory(projectPipeline, commands, colorSource, fontRepository, fontFamilySource),
                projectPipeline, commands, selectionPipeline, resultInspector
                );

            // The starting value is also loaded with UpdateValue, the same call UpdateFromModifier
            // makes for later changes.
            CalculatedColorProperty.UpdateValue(modifier.CalculatedValue);

            // As in the other modifier editors, the observer is keyed to this modifier so the
            // value source editor follows its sources.
            var modifierKey = modifier.GetKey();
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifierKey);

            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => { x.Set(pageObjectKey, valueSourceObserver); });
            ValueSourceProperty.SetValueCommand = this.ChangeCommand<ValueSource>((m, v) => m.WithValueSource(v));
        }


        public CalculatedValuePropertyEditVM<IColorPointer> CalculatedColorProperty { get; }

        public SourceValueServiceVM ValueSourceProperty { get; }


        /// <summary>
        /// Called by the color editor with the whole CalculatedValue, including its conditions, not
        /// just a single color.
        /// </summary>
        private void SetColor(CalculatedValue<IColorPointer> color)
        {
            ChangeModifier(x => x.WithCalculatedValue(color));
        }

        public void Dispose()
        {
            ValueSourceProperty.Dispose();
        }

        /// <summary>
        /// Only the color editor is refreshed; the value source editor and the modifier result are
        /// left alone.
        /// </summary>
        protected override void UpdateFromModifier(
            FontColorConditionalDiscreteModifier modifier,
            IModifierResult modifierResult)
        {
            CalculatedColorProperty.UpdateValue(modifier.CalculatedValue);
        }
    }
}
