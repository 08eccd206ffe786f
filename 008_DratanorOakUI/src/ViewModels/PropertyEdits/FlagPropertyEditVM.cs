using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.UI.Services;
using Key = Dratanor.Library.Serializable.References.Key;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks a flag of the flag repository, each shown under its name, ordered by name; the empty
    /// flag is offered only when includeNone is set. The view model factory creates it; Set gives
    /// it the current flag.
    /// </summary>
    public sealed class FlagPropertyEditVM : ViewModelBase, IPropertyEditVM<Key>, IInjectableViewModel
    {
        private readonly IFlagRepository _flagRepository;
        private SelectPropertyEditVM<Key> _decoratedVM;

        public FlagPropertyEditVM(IFlagRepository flagRepository)
        {
            _flagRepository = flagRepository ?? throw new ArgumentNullException(nameof(flagRepository));
        }

        public IReadOnlyList<OptionVM<Key>> Options => _decoratedVM?.Options;

        public OptionVM<Key> SelectedOption
        {
            get => _decoratedVM?.SelectedOption;
            set => _decoratedVM.SelectedOption = value;
        }

        public ICommand SetValueCommand { get; set; }

        public void Set(Key flagKey, bool includeNone)
        {
            var flags = _flagRepository.GetAllFlags().Values
                .Where(x => includeNone || !x.IsEmpty)
                .OrderBy(x => x.Name);
            _decoratedVM = new SelectPropertyEditVM<Key>(flagKey, flags.Select(x => OptionVM.Create(x.Id, x.Name)))
            {
                SetValueCommand = new RelayCommand<Key>(x => SetValueCommand?.Execute(x))
            };
            OnPropertyChanged(nameof(Options));
            OnPropertyChanged(nameof(SelectedOption));
        }

        public void UpdateValue(Key value)
        {
            _decoratedVM.UpdateValue(value);
        }
    }
}
