using System;
using System.Collections.ObjectModel;
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Shows the modifiers of a modifier group, one <see cref="ModifierImmutableVM"/> each in the
    /// group's order, and whether the group has warnings. The factory creates it; SetData binds it to
    /// a group of a page object, UpdateValue follows the group's later versions.
    /// </summary>
    public sealed class ModifierGroupPropertyEditVM : ViewModelBase, IInjectableViewModel, IDisposable
    {
        private readonly ObservableCollection<ModifierImmutableVM> _modifiers = new();
        private readonly IViewModelFactory _viewModelFactory;
        private bool _hasWarnings;
        private PageObjectKey _pageObjectKey;

        public ModifierGroupPropertyEditVM(IViewModelFactory viewModelFactory)
        {
            _viewModelFactory = viewModelFactory ?? throw new ArgumentNullException(nameof(viewModelFactory));
            Modifiers = new ReadOnlyObservableCollection<ModifierImmutableVM>(_modifiers);
        }

        public bool HasWarnings
        {
            get => _hasWarnings;
            set => SetAndNotifyPropertyChanged(ref _hasWarnings, value);
        }

        public ReadOnlyObservableCollection<ModifierImmutableVM> Modifiers { get; }

        public void Dispose()
        {
            foreach (ModifierImmutableVM modifier in _modifiers)
            {
                modifier.Dispose();
            }
            _modifiers.Clear();
        }

        public void SetData(ModifierGroup modifierGroup, PageObjectKey pageObjectKey)
        {
            _pageObjectKey = pageObjectKey;
            UpdateModifiers(modifierGroup);
        }

        public void UpdateValue(ModifierGroup modifierGroup, FunctionalList<IPageObjectModifierNotification> warnings)
        {
            UpdateModifiers(modifierGroup);
            HasWarnings = warnings.Length > 0;
        }

        /// <summary>
        /// Keeps one entry per modifier of the group: existing entries are rebound to the modifier at
        /// their position (an entry keeps its subscription when the key there is unchanged), missing
        /// ones are created and surplus ones disposed.
        /// </summary>
        private void UpdateModifiers(ModifierGroup modifierGroup)
        {
            for (int i = 0; i < modifierGroup.Modifiers.Length; i++)
            {
                if (i == _modifiers.Count)
                {
                    _modifiers.Add(_viewModelFactory.Create<ModifierImmutableVM>());
                }
                _modifiers[i].Set(_pageObjectKey, modifierGroup.Modifiers[i].GetKey(), i);
            }
            while (_modifiers.Count > modifierGroup.Modifiers.Length)
            {
                _modifiers[^1].Dispose();
                _modifiers.RemoveAt(_modifiers.Count - 1);
            }
        }
    }
}
