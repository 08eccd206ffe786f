/*
 * Presents one modifier auxiliary for editing: its key and description, a type picker built from
 * template auxiliaries, and a remove action. Picking a type builds a replacement from the chosen
 * template, carries over the current category range and, for clustered targets, the series range,
 * gives it the current key and hands it to ItemChangedCommand. Removal only reports the key
 * through ItemRemovedCommand. Both outgoing commands are set by the caller after construction, and
 * nothing happens while they are null.
 */
namespace Dratanor.Oak.UI.ViewModels.ExtraServices;

using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using System;
using System.Windows.Input;

public sealed class AuxiliaryVM : ViewModelBase
{
    private readonly IModifierAuxiliary _auxiliary;
    private readonly IModifierAuxiliary[] _auxiliaryTemplates;

    public AuxiliaryVM(IModifierAuxiliary auxiliary, IModifierAuxiliary[] auxiliaryTemplates)
    {
        _auxiliary = auxiliary;
        _auxiliaryTemplates = auxiliaryTemplates ?? throw new ArgumentNullException(nameof(auxiliaryTemplates));
        // The item does not remove itself; it sends its key to whoever set ItemRemovedCommand.
        RemoveCommand = new RelayCommand(() => ItemRemovedCommand?.Execute(_auxiliary.Key));
        AuxiliaryTypeProperty = new ModifierAuxiliyPropertyEditVM(_auxiliary, _auxiliaryTemplates)
        {
            SetValueCommand = new RelayCommand<IModifierAuxiliary>(OnAuxiliaryTypeChanged)
        };
    }

    public ModifierAuxiliyPropertyEditVM AuxiliaryTypeProperty { get; }

    /// <summary>
    /// With a single template there is no other type to switch to, so the picker has no choices.
    /// </summary>
    public bool HasOptions => _auxiliaryTemplates.Length > 1;

    public ICommand ItemChangedCommand { get; set; }

    public ICommand ItemRemovedCommand { get; set; }

    public ModifierAuxiliaryKey Key => _auxiliary.Key;

    public string Name => _auxiliary.Description;

    public ICommand RemoveCommand { get; }

    /// <summary>
    /// Source ranges come from _auxiliary, not the template. For example, switching from a stacked
    /// to a clustered type leaves both series at SeriesKey.Empty, and switching from clustered to
    /// stacked drops the series.
    /// </summary>
    private void OnAuxiliaryTypeChanged(IModifierAuxiliary newAuxiliary)
    {
        StructureDimensionKey fromCategory;
        StructureDimensionKey toCategory;
        var fromSeries = SeriesKey.Empty;
        var toSeries = SeriesKey.Empty;

        switch (_auxiliary)
        {
            case StackedCagrModifierAuxiliary aux:
                fromCategory = aux.FromCategory;
                toCategory = aux.ToCategory;
                break;

            case StackedValueJumpModifierAuxiliary aux:
                fromCategory = aux.FromCategory;
                toCategory = aux.ToCategory;
                break;

            case ClusteredCagrModifierAuxiliary aux:
                fromCategory = aux.FromCategory;
                toCategory = aux.ToCategory;
                fromSeries = aux.FromSeries;
                toSeries = aux.ToSeries;
                break;

            case ClusteredValueJumpModifierAuxiliary aux:
                fromCategory = aux.FromCategory;
                toCategory = aux.ToCategory;
                fromSeries = aux.FromSeries;
                toSeries = aux.ToSeries;
                break;

            default:
                // Only the four known auxiliary kinds can be converted; any other kind fails here
                // before anything is built.
                throw new NotImplementedException($"{_auxiliary.GetType().Name} is not implemented.");
        }

        switch (newAuxiliary)
        {
            case StackedCagrModifierAuxiliary aux:
                newAuxiliary = aux.WithFromCategory(fromCategory).WithToCategory(toCategory);
                break;

            case StackedValueJumpModifierAuxiliary aux:
                newAuxiliary = aux.WithFromCategory(fromCategory).WithToCategory(toCategory);
                break;

            case ClusteredCagrModifierAuxiliary aux:
                newAuxiliary = aux with { FromCategory = fromCategory, ToCategory = toCategory, FromSeries = fromSeries, ToSeries = toSeries };
                break;

            case ClusteredValueJumpModifierAuxiliary aux:
                newAuxiliary = aux.WithFromCategory(fromCategory).WithToCategory(toCategory).WithFromSeries(fromSeries).WithToSeries(toSeries);
                break;

            default:
                throw new NotImplementedException($"{newAuxiliary?.GetType().Name} is not implemented.");
        }

        // The replacement takes the original key, so it keeps the identity that RemoveCommand
        // reports.
        newAuxiliary = newAuxiliary.WithKey(_auxiliary.Key);

        // _auxiliary is readonly, so this view model keeps the old value. The change applies only
        // through the handler.
        ItemChangedCommand?.Execute(newAuxiliary);
    }
}
