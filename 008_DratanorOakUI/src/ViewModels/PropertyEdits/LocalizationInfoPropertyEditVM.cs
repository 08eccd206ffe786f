/*
 * Builds its options from the localizations the provider lists. It delegates selection and updates
 * to a generic option picker and relays the chosen localization upward.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Data.Localization;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks one of the application's localizations (number and date conventions), each shown under
    /// its display name.
    /// </summary>
    public sealed class LocalizationInfoPropertyEditVM : ViewModelBase, IPropertyEditVM<LocalizationInfo>
    {
        private readonly SelectPropertyEditVM<LocalizationInfo> _decoratedVM;

        public LocalizationInfoPropertyEditVM(ILocalizationInfoProvider localizationInfoProvider, LocalizationInfo value)
        {
            // The query is lazy, and the picker turns it into a list once. The provider is
            // therefore asked only at construction, and entries it lists later are not shown.
            var options = localizationInfoProvider.GetLocalizationInfos()
                .Select(x => OptionVM.Create(x.LocalizationInfo, x.DisplayName));
            // The current value is matched by LocalizationInfo's default equality; with no equal
            // entry, nothing starts selected.
            _decoratedVM = new SelectPropertyEditVM<LocalizationInfo>(value, options)
            {
                SetValueCommand = new RelayCommand<LocalizationInfo>(x => SetValueCommand?.Execute(x))
            };
        }

        public IReadOnlyList<OptionVM<LocalizationInfo>> Options => _decoratedVM.Options;

        public OptionVM<LocalizationInfo> SelectedOption
        {
            get => _decoratedVM.SelectedOption;
            set => _decoratedVM.SelectedOption = value;
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(LocalizationInfo value)
        {
            _decoratedVM.UpdateValue(value);
        }
    }
}
