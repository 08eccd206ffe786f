using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks an icon of the icon repository, each shown under its name; the empty icon is offered
    /// only when includeNone is set.
    /// </summary>
    /// <remarks>
    /// The icon gallery (<c>IconGalleryVM</c>, with its keyword search) would be this editor's
    /// popup; it stays out of the build, so the command container it would use is not kept.
    /// </remarks>
    public sealed class IconPropertyEditVM : ViewModelBase, IPropertyEditVM<IconKey>
    {
        private readonly SelectPropertyEditVM<IconKey> _decoratedVM;

        public IconPropertyEditVM(IIconRepository iconRepository, IconKey value, bool includeNone, IStatefulCommandHandlerContainer commands)
        {
            var icons = iconRepository.Icons.Where(x => includeNone || x.Key != IconRepository.None.Key);
            _decoratedVM = new SelectPropertyEditVM<IconKey>(value, icons.Select(x => OptionVM.Create(x.Key, x.Name)))
            {
                SetValueCommand = new RelayCommand<IconKey>(x => SetValueCommand?.Execute(x))
            };
        }

        public IReadOnlyList<OptionVM<IconKey>> Options => _decoratedVM.Options;

        public OptionVM<IconKey> SelectedOption
        {
            get => _decoratedVM.SelectedOption;
            set => _decoratedVM.SelectedOption = value;
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(IconKey value)
        {
            _decoratedVM.UpdateValue(value);
        }
    }
}
