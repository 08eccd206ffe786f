using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Shows the colour scheme a setting uses as a row of swatches and applies the scheme the user
    /// picks. The swatches are the scheme's colours for a series of PreviewCount.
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
            ProjectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
            _converter = converter ?? throw new ArgumentNullException(nameof(converter));
            _applyColorScheme = applyColorScheme ?? throw new ArgumentNullException(nameof(applyColorScheme));
            RowPreference = rowPreference;
            SelectSchemeCommand = new RelayCommand<IColorSchemePointer>(SelectScheme);
            UpdateFromSource(pointer);
        }

        public IProjectPipeline ProjectPipeline { get; }

        /// <summary>
        /// Whether the swatches are laid out in one row or wrap into several.
        /// </summary>
        public DiscreteBrushRowPreference RowPreference { get; }

        public ICommand SelectSchemeCommand { get; }

        public IColorSchemePointer SelectedScheme => _selectedScheme;

        public ImmutableArray<Brush> SelectedSchemeBrushes { get; private set; } = ImmutableArray<Brush>.Empty;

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
            SelectedSchemeBrushes = _resolver.Validate(pointer)
                ? CreateBrushes(_resolver.Resolve(pointer))
                : ImmutableArray<Brush>.Empty;
            OnPropertyChanged(nameof(SelectedScheme));
            OnPropertyChanged(nameof(SelectedSchemeBrushes));
        }

        private ImmutableArray<Brush> CreateBrushes(IColorScheme scheme)
        {
            return Enumerable.Range(0, PreviewCount)
                .Select(i => _converter.Convert(scheme.GetColor(i, PreviewCount)))
                .Select(c => (Brush)new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B)))
                .ToImmutableArray();
        }
    }
}
