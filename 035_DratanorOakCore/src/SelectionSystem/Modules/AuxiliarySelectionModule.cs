/*
 * Translates between auxiliary selections, the static customization targets used for styling, and
 * the auxiliaries of a plot definition. AuxiliaryCustomizationTargetFromSelection turns selections
 * into targets, and AuxiliaryTargetToAuxiliaryLabelTarget can swap auxiliary targets for their
 * label targets. CustomizationTargetToAuxiliaries resolves targets to concrete auxiliaries by
 * looking up the plot definition through an IResultInspector. MergeSelections goes the other way,
 * compressing a set of selected keys into the most general selection that covers them, and
 * ExpandAuxiliaryLabelSelection widens a label selection by one level. All members are static and
 * hold no state.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SelectionSystem.Modules;

public static class AuxiliarySelectionModule
{
    /// <summary>
    /// Composite selections are converted recursively, and members that map to null are dropped
    /// before composing. Selection kinds not matched here yield null rather than throwing.
    /// </summary>
    public static IStaticCustomizationTarget? AuxiliaryCustomizationTargetFromSelection(IAuxiliarySelection selection)
    {
        return selection switch
        {
            ConnectorAuxiliarySelection x => new ConnectorAuxiliaryCustomizationTarget(x.Key, x.FromKey, x.ToKey),
            SingleAuxiliarySelection x => new SingleAuxiliaryCustomizationTarget(x.Key),
            MultiAuxiliarySelection x => StaticCustomizationTarget.Compose(x.ModifierSelections.Select(x => new SingleAuxiliaryCustomizationTarget(x.Key))),
            CompositeAuxiliarySelecton x => StaticCustomizationTarget.Compose(x.ModifierSelections.Select(x =>  AuxiliaryCustomizationTargetFromSelection(x)).ExceptNulls()),
            AllAuxiliariesOfTypeSelection x => new AllAuxiliariesOfTypeCustomizationTarget(x.AuxiliaryType),
            AllAuxiliariesSelection => new AllAuxiliariesCustomizationTarget(),
            _ => null
        };
    }

    /// <summary>
    /// A composite is converted member by member only when every member is an auxiliary target. A
    /// mixed composite, null and any other target fall through, and they are returned unchanged
    /// unless they are themselves auxiliary targets.
    /// </summary>
    public static IStaticCustomizationTarget? AuxiliaryTargetToAuxiliaryLabelTarget(IStaticCustomizationTarget? target)
    {
        if (target is CompositeCustomizationTarget composite)
        {
            if (composite.Targets.All(x => x is IAuxiliaryStaticCustomizationTarget))
            {
                return new CompositeCustomizationTarget(composite.Targets.Select(x => ((IAuxiliaryStaticCustomizationTarget)x).GetAuxiliaryLabelCustomizationTarget()).ToImmutableArray());
            }
        } 
        
        if (target is IAuxiliaryStaticCustomizationTarget auxiliaryTarget)
        {
            return auxiliaryTarget.GetAuxiliaryLabelCustomizationTarget();
        }

        return target;
    }

    public static IEnumerable<IModifierAuxiliary> CustomizationTargetToAuxiliaries(IStaticCustomizationTarget target, IResultInspector inspector, PlotDefinitionKey plotDefinitionKey)
    {
        // Both the plot definition lookup and its auxiliaries may be missing, and either case
        // yields an empty sequence below.
        var auxiliaries = inspector.FindPlotDefinition(plotDefinitionKey)?.PlotDefinition.Auxiliaries;
                
        if (auxiliaries is null)
        {
            return Enumerable.Empty<IModifierAuxiliary>();
        }

        // Distinct is needed because composite targets can name the same auxiliary more than once,
        // for example a single target alongside an all-of-type target for that auxiliary's type.
        return CustomizationTargetToAuxiliariesInner(target, auxiliaries).Distinct();
    }


    ///When a selection contains indicates "all" (i.e. all auxiliaries with all labels) we ignore the other layers, as "all" includes them.
    ///For example, AllAuxiliaries selection is equivalent to all AllAuxiliaryLabelsSelection + AllAuxiliaryLabelsOfType selections for all labels of all types, because AllAuxiliaryLabels ignores type. 
    ///Similarly, an AllAuxiliaryLabelOfAuxiliaryTypeSelection selection means that all labels if that type are included regardless of what other selections state.
    public static ILabelSelection ExpandAuxiliaryLabelSelection(IAuxiliaryLabelSelection selection)
    {
        // Widens by one level: a single label becomes all labels of its type, and all labels of a
        // type becomes all labels.
        if (selection is AuxiliaryLabelSelection x) 
        {
            return new AllAuxiliaryLabelsOfTypeSelection(x.AuxiliaryType);
        }
        
        if (selection is AllAuxiliaryLabelsOfTypeSelection)
        {
            return new AllAuxiliaryLabelsSelection();
        }

        if (selection is CompositeLabelSelection composite)
        {
            // Members that are not auxiliary label selections are dropped by OfType. An
            // all-of-type member expands to all labels, so any such member collapses the whole
            // composite at the check below.
            var selections = composite.Selections.OfType<IAuxiliaryLabelSelection>().Select(x => ExpandAuxiliaryLabelSelection(x)).Distinct().ToImmutableArray();

            if (selections.Any(x => x is AllAuxiliaryLabelsSelection))
            {
                return new AllAuxiliaryLabelsSelection();
            }

            return new CompositeLabelSelection(selections);
        }

        return selection;
    }

    public static IAuxiliarySelection? MergeSelections(IEnumerable<ModifierAuxiliaryKey> selectedKeys, PlotSelectionResult result)
    {
        // Memoized because the keys are enumerated twice, once by Count and once by the projection
        // below.
        selectedKeys = selectedKeys.Memoize();
        var resultAuxiliaries = result.PlotDefinitionResult?.PlotDefinition.Auxiliaries ?? [];

        if (selectedKeys.Count() == resultAuxiliaries.Length //If all auxiliaries are selected, return "All"
            && resultAuxiliaries.Length > 0) //Unless there are no auxiliaries at all.
        {
            return new AllAuxiliariesSelection();
        }

        // Keys with no matching auxiliary are dropped, and the rest are grouped by auxiliary type
        // so each type is compressed separately. Example: with A1 and A2 of type A and B1 of type
        // B, selecting A1 and B1 gives a single selection for A1 and, since B1 is the only
        // auxiliary of type B, an all-of-type selection for B.
        var selections = selectedKeys
            .Select(key => resultAuxiliaries.FirstOrDefault(x => x.Key == key))
            .ExceptNulls()
            .Select(x => new SingleAuxiliarySelection(x.AuxiliaryType, x.Key))
            .GroupBy(x => x.AuxiliaryType)
            .Select(selectionsByType => TryCreateAllAuxiliariesOfTypeSelection(selectionsByType, resultAuxiliaries, selectionsByType.Key))
            .ToImmutableArray();

        // If no key matched an auxiliary there is nothing to select. One group is returned
        // unwrapped, and several are wrapped in a composite.
        if (selections.Length == 0)
        {
            return null;
        }
        else if (selections.Length == 1)
        {
            return selections[0];
        }
        else
        {
            return new CompositeAuxiliarySelecton(selections);
        }
    }

    ///This returns all auxiliaries implied by the selection state.
    ///This is used to determine what layers to create, and how style information applies across layers.
    private static IEnumerable<IModifierAuxiliary> CustomizationTargetToAuxiliariesInner(IStaticCustomizationTarget target, IEnumerable<IModifierAuxiliary> allAuxiliaries)
    {

        // Connector targets resolve through their auxiliary key alone, like single targets; the
        // connector's from and to keys are not used here.
        if (target is ConnectorAuxiliaryCustomizationTarget connectorTarget)
        {
            var auxiliary = allAuxiliaries?.FirstOrDefault(x => x.Key == connectorTarget.AuxiliaryKey);
            
            if (auxiliary is null)
            {
                return Enumerable.Empty<IModifierAuxiliary>();
            }

            return Enumerable.Empty<IModifierAuxiliary>().Append(auxiliary);
        }

        if (target is SingleAuxiliaryCustomizationTarget auxiliaryTarget)
        {
            var auxiliary = allAuxiliaries?.FirstOrDefault(x => x.Key == auxiliaryTarget.AuxiliaryKey);
            
            if (auxiliary is null)
            {
                return Enumerable.Empty<IModifierAuxiliary>();
            }

            return Enumerable.Empty<IModifierAuxiliary>().Append(auxiliary);
        }

        if (target is AllAuxiliariesOfTypeCustomizationTarget typeTarget)
        {
            return allAuxiliaries.Where(x => x.AuxiliaryType == typeTarget.AuxiliaryType);
        }

        if (target is AllAuxiliariesCustomizationTarget)
        {
            return allAuxiliaries;
        }
  
        // Composite members are resolved recursively and flattened, which can repeat auxiliaries;
        // CustomizationTargetToAuxiliaries removes the duplicates.
        if (target is CompositeCustomizationTarget composite)
        {
            return composite.Targets.Select(x => CustomizationTargetToAuxiliariesInner(x, allAuxiliaries)).SelectMany(x => x);
        }

        // A label target resolves to the auxiliary with its AuxiliaryKey, so a label target also
        // yields that auxiliary.
        if (target is SingleAuxiliaryLabelCustomizationTarget labelTarget)
        {
            var auxiliary = allAuxiliaries.FirstOrDefault(x => x.Key == labelTarget.AuxiliaryKey);
            
            if (auxiliary is null)
            {
                return Enumerable.Empty<IModifierAuxiliary>();
            }

            return Enumerable.Empty<IModifierAuxiliary>().Append(auxiliary);
        }

        // Any other target kind yields no auxiliaries.
        return Enumerable.Empty<IModifierAuxiliary>();
    }

    /// <summary>
    /// Picks the most general selection for one type: all-of-type when every auxiliary of that type
    /// in the result is selected, the single selection when just one is, and a multi selection
    /// otherwise. The all-of-type check runs first, so a type with only one auxiliary gives
    /// all-of-type rather than a single selection.
    /// </summary>
    private static IAuxiliarySelection TryCreateAllAuxiliariesOfTypeSelection(IEnumerable<SingleAuxiliarySelection> selections, ImmutableArray<IModifierAuxiliary> resultAuxiliaries, AuxiliaryType type)
    {
        var selectionsByType = selections.Where(x => x.AuxiliaryType == type).ToImmutableArray();

        if (selectionsByType.Length == resultAuxiliaries.Where(x => x.AuxiliaryType == type).Count())
        {
            return new AllAuxiliariesOfTypeSelection(type);
        }

        if (selectionsByType.Length == 1)
        {
            return selectionsByType[0];
        }

        return MultiAuxiliarySelection.Create(type, selectionsByType);
    }
}
