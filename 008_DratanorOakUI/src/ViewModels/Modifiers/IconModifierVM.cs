/*
 * Exposes an icon modifier for editing: the calculated icon, width, height, margin, layout
 * placement and the value source that feeds it. The constructor builds each edit from the
 * modifier's current state. Most edits get a change command that applies a With call to the
 * modifier, but the calculated icon reports edits through the SetIcon callback, which calls
 * ChangeModifier. The value source edit comes from a view-model factory and wraps an observer made
 * for this modifier's key. Dispose releases that edit, and UpdateFromModifier refreshes the other
 * edits when a new modifier arrives.
 */
namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    using System;
    using ExtraServices;
    using Core.Theming;
    using Core.Behavior;
    using Core.DocumentModel;
    using Core.Modification;
    using Core.Modification.Calculation;
    using Core.Modification.Modifiers;
    using Core.Processes;
    using Core.Processes.Observers;
    using Core.Processes.Selection;
    using PropertyEdits;
    using Core.Resources;
    using Services;

    /// <summary>
    /// Icon Modifier ViewModel.
    /// </summary>
    public sealed class IconModifierVM : ModifierImmutableBaseVM<IconModifier>, IDisposable
    {
        /// <summary>Gets the calculated icon property.</summary>
        public CalculatedValuePropertyEditVM<CalculatedValueIconContainer> CalculatedIconProperty { get; }
        /// <summary>
        /// Gets the height property.
        /// </summary>
        public SizePropertyModeEditVM HeightProperty { get; }
        /// <summary>
        /// Gets the margin property.
        /// </summary>
        public MarginPropertyEditVM MarginProperty { get; }
        /// <summary>
        /// The placement edit.
        /// </summary>
        public DefaultPropertyEditVM<LayoutPlacementSettings> PlacementProperty { get; }

        /// <summary>
        /// Gets the value source property.
        /// </summary>
        public SourceValueServiceVM ValueSourceProperty { get; }

        /// <summary>
        /// Gets the width property.
        /// </summary>
        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconModifierVM"/> class.
        /// </summary>
        /// <param name="modifier">The modifier.</param>
        /// <param name="colorSource">The color source.</param>
        /// <param name="fontRepository">The font repository.</param>
        /// <param name="fontFamilySource">The font family source.</param>
        /// <param name="pageObjectKey">The page object key.</param>
        /// <param name="projectPipeline">The project pipeline.</param>
        /// <param name="viewModelFactory">The view model factory.</param>
        /// <param name="modifierValueSourceObserverFactory">the modifier value source observer factory</param>
        /// <param name="commands">The commands.</param>
        /// <param name="selectionPipeline">The selection pipeline.</param>
        /// <param name="resultInspector">The result inspector.</param>
        public IconModifierVM(
            IconModifier modifier,
            IColorSwatchSource colorSource,
            IFontRepository fontRepository,
            IFontFamilySource fontFamilySource,
            PageObjectKey pageObjectKey,
            IProjectPipeline projectPipeline,
            IViewModelFactory viewModelFactory,
            IModifierValueSourceObserverFactory modifierValueSourceObserverFactory,
            IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline,
            IResultInspector resultInspector
            ) : base(modifier)
        {
            // The calculated-icon edit receives SetIcon as its change callback instead of a
            // command. It also gets the modifier core key and a condition factory built from the
            // pipeline, commands, colour and font sources, plus the pipeline, selection and result
            // inspector services it uses.
            CalculatedIconProperty = new CalculatedValuePropertyEditVM<CalculatedValueIconContainer>(
                modifier.CalculatedValue,
                SetIcon,
                modifier.ModifierCore.Key,
                new CalculatedValueConditionFactory(projectPipeline, commands, colorSource, fontRepository, fontFamilySource),
                projectPipeline,
                commands,
                selectionPipeline,
                resultInspector);

            // Pushes the starting calculated value into the edit right after construction, the
            // same call UpdateFromModifier makes on later changes.
            CalculatedIconProperty.UpdateValue(modifier.CalculatedValue);

            // Width is limited to 1 to 1000, with steps of 1 and 5. A width of 20 becomes 21 after
            // one small step and 25 after one large step.
            var vm = new SizePropertyEditVM(modifier.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            };

            // The size mode edit carries a modable value with its own size setting mode type. No
            // mode list is passed here, unlike the mode edits that take Inherit and Manual.
            WidthProperty = new SizePropertyModeEditVM(modifier.Width, vm)
            {
                SetValueCommand = ChangeCommand<ModableValue<double, Dratanor.Dynamic.Settings.SizeSettingMode>>(
                    (m, v) => m.WithWidth(v))
            };

            // Height uses the same bounds and steps as width, in its own editor instance, so the
            // two can change independently.
            var heightVm = new SizePropertyEditVM(modifier.Height.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            };

            HeightProperty = new SizePropertyModeEditVM(modifier.Height, heightVm)
            {
                SetValueCommand = ChangeCommand<ModableValue<double, Dratanor.Dynamic.Settings.SizeSettingMode>>(
                    (m, v) => m.WithHeight(v))
            };

            // The margin writes its modable thickness back through WithMargin.
            MarginProperty = new MarginPropertyEditVM(modifier.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Elements.Primitives.Thickness>>(
                    (m, v) => m.WithMargin(v))
            };

            // The observer is created from the modifier's GetKey result. The calculated-icon edit
            // above uses ModifierCore.Key instead.
            var valueSourceObserver = modifierValueSourceObserverFactory.Create(modifier.GetKey());
            // The factory builds the value-source view model, and the configuration callback
            // passes it the page object key together with the observer.
            ValueSourceProperty = viewModelFactory.Create<SourceValueServiceVM>(x => x.Set(pageObjectKey, valueSourceObserver));

            // The command is assigned after creation, because an object initializer can't be
            // applied to an instance returned by the factory.
            ValueSourceProperty.SetValueCommand = ChangeCommand<ValueSource>(
                (m, v) => m.WithValueSource(v));

            // Placement is a plain settings object, not a modable value. The placement editor is
            // wrapped in a default edit whose command passes the new settings to
            // WithLayoutPlacementSettings.
            var placementVm = new AdornerPlacementPropertyEditVM(modifier.LayoutPlacementSettings);
            PlacementProperty = new DefaultPropertyEditVM<LayoutPlacementSettings>(placementVm)
            {
                SetValueCommand = ChangeCommand<LayoutPlacementSettings>(
                (m, v) => m.WithLayoutPlacementSettings(v))
            };
        }

        /// <summary>
        /// Called by the calculated-icon edit with the new calculated value. It changes the
        /// modifier directly through ChangeModifier rather than through a change command.
        /// </summary>
        private void SetIcon(CalculatedValue<CalculatedValueIconContainer> icon)
        {
            ChangeModifier(x => x.WithCalculatedValue(icon));
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            // Releases the value-source edit. It is the only member this class disposes.
            ValueSourceProperty.Dispose();
        }

        /// <inheritdoc />
        protected override void UpdateFromModifier(IconModifier modifier, IModifierResult modifierResult)
        {
            // The value-source edit is not in this refresh list. Only the calculated icon, size,
            // margin and placement edits take the new modifier's values.
            CalculatedIconProperty.UpdateValue(modifier.CalculatedValue);
            WidthProperty.UpdateValue(modifier.Width);
            HeightProperty.UpdateValue(modifier.Height);
            MarginProperty.UpdateValue(modifier.Margin);
            PlacementProperty.UpdateValue(modifier.LayoutPlacementSettings);
        }
    }
}
