/*
 * Keeps the plot's list of growth annotations and one child view model per entry. Every edit is
 * made on the immutable list. The new list is first shown locally through UpdateValue and then
 * sent upward. UpdateValue also takes lists set from outside and rebuilds the children, wiring
 * their change and remove commands back to this class.
 */
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.ViewModels.ExtraServices;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    /// <summary>
    /// The growth annotations (CAGR, value jumps) of a plot. Adding one copies the first template
    /// under a new key; changing or removing one sends the whole list through SetValueCommand.
    /// </summary>
    public sealed class AuxiliariesVM : ViewModelBase, IPropertyEditVM<ImmutableArray<IModifierAuxiliary>>
    {
        /// <summary>
        /// Prototypes for new entries. Add uses only the first one, and the whole array is handed
        /// to each child.
        /// </summary>
        private readonly IModifierAuxiliary[] _templates;
        private ImmutableArray<IModifierAuxiliary> _auxiliaries = ImmutableArray<IModifierAuxiliary>.Empty;

        public AuxiliariesVM(PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, IModifierAuxiliary[] templates, IResultInspector resultInspector)
        {
            PlotDefinitionKey = plotDefinitionKey;
            PageObjectKey = pageObjectKey;
            _templates = templates ?? throw new ArgumentNullException(nameof(templates));
            ResultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            // Add indexes the first template, so the command stays disabled while there are none.
            AddCommand = new RelayCommand(Add, () => _templates.Length > 0);
        }

        public ICommand AddCommand { get; }

        public ObservableCollection<AuxiliaryVM> Items { get; } = new();

        public PageObjectKey PageObjectKey { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public IResultInspector ResultInspector { get; }

        public ICommand SetValueCommand { get; set; }

        private void Add()
        {
            Send(_auxiliaries.Add(_templates[0].WithKey(ModifierAuxiliaryKey.CreateUnique())));
        }

        private void OnItemChanged(IModifierAuxiliary changed)
        {
            // Replaces the entry by key and keeps the order: for [A, B] and a changed B', the list
            // sent is [A, B'].
            Send(_auxiliaries.Select(x => x.Key == changed.Key ? changed : x).ToImmutableArray());
        }

        private void OnItemRemoved(ModifierAuxiliaryKey key)
        {
            // Removes every entry with the key, so a duplicate key is dropped as well.
            Send(_auxiliaries.RemoveAll(x => x.Key == key));
        }

        private void Send(ImmutableArray<IModifierAuxiliary> auxiliaries)
        {
            // Updating first makes the view show the new list even when no SetValueCommand is set.
            UpdateValue(auxiliaries);
            SetValueCommand?.Execute(auxiliaries);
        }

        public void UpdateValue(ImmutableArray<IModifierAuxiliary> value)
        {
            // A default ImmutableArray throws when it is enumerated, so it is stored as empty.
            _auxiliaries = value.IsDefault ? ImmutableArray<IModifierAuxiliary>.Empty : value;
            // Children are recreated on every update, so no child outlives a change.
            Items.Clear();
            foreach (var auxiliary in _auxiliaries)
            {
                Items.Add(new AuxiliaryVM(auxiliary, _templates)
                {
                    ItemChangedCommand = new RelayCommand<IModifierAuxiliary>(OnItemChanged),
                    ItemRemovedCommand = new RelayCommand<ModifierAuxiliaryKey>(OnItemRemoved),
                });
            }
        }
    }
}
