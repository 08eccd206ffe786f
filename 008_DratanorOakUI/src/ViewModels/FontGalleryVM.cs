using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.OptionProviders;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// The font list of the typeface picker: the page's theme font first, then the repository's
    /// fonts, narrowed by the search filter. Picking a font runs the command given by the owner.
    /// </summary>
    public sealed class FontGalleryVM : ViewModelBase
    {
        private readonly ImmutableArray<IFontFamilyReference> _allFonts;
        private readonly FontFamilyKey _selectedKey;
        private string _filter = string.Empty;

        public FontGalleryVM(FontFamilyKey selectedKey, ThemeFontFamilyReference themeFont, IFontRepository fontRepository, ICommand setFontCommand)
        {
            if (fontRepository == null) throw new ArgumentNullException(nameof(fontRepository));

            _selectedKey = selectedKey;
            _allFonts = ImmutableArray.Create<IFontFamilyReference>(themeFont)
                .AddRange(fontRepository.Fonts.Cast<IFontFamilyReference>());
            SetFontCommand = setFontCommand ?? throw new ArgumentNullException(nameof(setFontCommand));
        }

        /// <summary>
        /// The view focuses the search box whenever it is shown.
        /// </summary>
        public bool AutoFocus { get; set; } = true;

        /// <summary>
        /// Changing the filter narrows the list and asks the view to scroll back to the selected
        /// font.
        /// </summary>
        public string Filter
        {
            get => _filter;
            set
            {
                if (SetAndNotifyPropertyChanged(ref _filter, value ?? string.Empty))
                {
                    OnPropertyChanged(nameof(Fonts));
                    RefreshScrollCommand?.Execute(null);
                }
            }
        }

        public ImmutableArray<IFontFamilyReference> Fonts =>
            _filter.Length == 0
                ? _allFonts
                : _allFonts.Where(x => x.DisplayName?.IndexOf(_filter, StringComparison.CurrentCultureIgnoreCase) >= 0).ToImmutableArray();

        /// <summary>
        /// Set by the view, which scrolls its list to the selected font.
        /// </summary>
        public ICommand RefreshScrollCommand { get; set; }

        public ICommand SetFontCommand { get; }

        /// <summary>
        /// The selected font and its index in the shown list; the index is -1 when the filter
        /// hides it or nothing is selected.
        /// </summary>
        public Tuple<IFontFamilyReference, int> GetSelected()
        {
            var fonts = Fonts;
            for (var i = 0; i < fonts.Length; i++)
            {
                if (fonts[i].Key == _selectedKey)
                {
                    return Tuple.Create(fonts[i], i);
                }
            }

            return Tuple.Create<IFontFamilyReference, int>(null, -1);
        }
    }
}
