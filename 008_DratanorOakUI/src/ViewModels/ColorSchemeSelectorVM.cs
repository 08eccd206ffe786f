using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using Grunt.Chromatics;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Offers the project's colour schemes, each as its swatches, marks the one a setting uses and applies
    /// the scheme the user picks. The swatches are a scheme's colours for a series of PreviewCount.
    /// </summary>
    public sealed class ColorSchemeSelectorVM : ViewModelBase
    {
        public const int PreviewCount = 6;

        private readonly Action<IColorSchemePointer> _applyColorScheme;
        private readonly IColorPointerConverter _converter;
        private readonly IColorSchemeResolver _resolver;
        private IColorSchemePointer _selectedScheme;

        public ColorSchemeSelectorVM(IColorSchemePointer pointer, IProjectPipeline projectPipeline, IColorSchemeResolver resolver,
            IColorPointerConverter converter, DiscreteBrushRowPreference rowPreference, Action<IColorSchemePointer> applyColorScheme)
        {
            _resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
            _converter = converter ?? throw new ArgumentNullException(nameof(converter));
            _applyColorScheme = applyColorScheme ?? throw new ArgumentNullException(nameof(applyColorScheme));
            RowPreference = rowPreference;
            SelectSchemeCommand = new RelayCommand<IColorSchemePointer>(SelectScheme);
            Schemes = projectPipeline.LastResult.GetAvailableColorSchemes().Where(_resolver.Validate)
                .Select(x => new SchemeSwatches(x, CreateSwatches(_resolver.Resolve(x)))).ToImmutableArray();
            UpdateFromSource(pointer);
        }

        /// <summary>
        /// Whether the swatches are laid out in one row or wrap into several.
        /// </summary>
        public DiscreteBrushRowPreference RowPreference { get; }

        public ICommand SelectSchemeCommand { get; }

        public IColorSchemePointer SelectedScheme => _selectedScheme;

        /// <summary>
        /// The schemes of the project's last result (the page's first), read when the selector is made.
        /// </summary>
        public ImmutableArray<SchemeSwatches> Schemes { get; }

        private void SelectScheme(IColorSchemePointer pointer)
        {
            if (pointer == null) return;
            UpdateFromSource(pointer);
            _applyColorScheme(pointer);
        }

        /// <summary>
        /// Shows a scheme set elsewhere without applying it.
        /// </summary>
        public void UpdateFromSource(IColorSchemePointer pointer)
        {
            _selectedScheme = pointer ?? throw new ArgumentNullException(nameof(pointer));
            OnPropertyChanged(nameof(SelectedScheme));
        }

        private ImmutableArray<Color> CreateSwatches(IColorScheme scheme)
        {
            return Enumerable.Range(0, PreviewCount)
                .Select(i => _converter.Convert(scheme.GetColor(i, PreviewCount)))
                .ToImmutableArray();
        }

        /// <summary>
        /// A scheme on offer: the pointer a pick applies and the colours of its swatches.
        /// </summary>
        public sealed record SchemeSwatches(IColorSchemePointer Pointer, ImmutableArray<Color> Colors);
    }
}
