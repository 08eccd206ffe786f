/*
 * Edits a continuous fill color that is either a two-color min/max fill or a color-scheme fill,
 * showing a mode selector plus a sub-editor chosen by the fill's runtime type. Changes from the
 * sub-editor and from a mode switch both leave this class only through updateSource, and neither
 * path alters Content or the selected mode here. Those two change only when UpdateFromSource is
 * called with a fill, which rebuilds the sub-editor and syncs the selector. Dispose releases the
 * current Content when it is disposable.
 */
using System;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class ModableContinuousColorSelectorVM : PropertyModeEditVM, IDisposable
    {
        private readonly Action<IContinuousFillColor> updateSource;
        private readonly SettingModeSelectorVM<ContinuousColorMode> modeSelector;
        private readonly IProjectPipeline projectPipeline;
        private readonly IColorSchemeResolver colorSchemeResolver;
        private readonly IColorSwatchSource colorSource;

        /// <summary>
        /// Backing field for Content; replaced with a new sub-editor on every UpdateFromSource
        /// call.
        /// </summary>
        private ViewModelBase content;

        public override IViewable ModeSelector => modeSelector;

        public ModableContinuousColorSelectorVM(IContinuousFillColor fill, IColorSwatchSource colorSource,
            IColorSchemeResolver colorSchemeResolver, IProjectPipeline projectPipeline,
            Action<IContinuousFillColor> updateSource)
        {
            this.colorSource = colorSource ?? throw new ArgumentNullException(nameof(colorSource));
            this.colorSchemeResolver = colorSchemeResolver ?? throw new ArgumentNullException(nameof(colorSchemeResolver));
            this.projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            this.updateSource = updateSource ?? throw new ArgumentNullException(nameof(updateSource));

            // fill is checked before GetContent, because GetContent would otherwise reject a null
            // with NotSupportedException rather than ArgumentNullException.
            if (fill == null) throw new ArgumentNullException(nameof(fill));

            content = GetContent(fill);
            var selectedMode = GetSelectedMode(fill);
            // Only the two modes that GetContent and GetSelectedMode recognize are offered, and
            // the initial mode comes from the fill's type.
            modeSelector = new SettingModeSelectorVM<ContinuousColorMode>(selectedMode,
                new[] { ContinuousColorMode.MinMaxColor, ContinuousColorMode.ColorScheme })
            {
                ModeSelectedCommand = new RelayCommand<ContinuousColorMode>(OnModeSelectedCommand),
            };
        }

        public ViewModelBase Content
        {
            get => content;
            private set => SetAndNotifyPropertyChanged(ref content, value);
        }

        /// <summary>
        /// The scheme sub-editor reports a scheme pointer, so the pointer is wrapped into a new
        /// ColorSchemeContinuousFillColor before being passed up.
        /// </summary>
        private void ApplyColorSchemeColor(IColorSchemePointer pointer)
        {
            var source = new ColorSchemeContinuousFillColor(pointer);
            updateSource(source);
        }

        private void ApplyMinMaxColor(TwoColorContinuousFillColor fill)
        {
            updateSource(fill);
        }

        /// <summary>
        /// Chooses the sub-editor from the fill's runtime type and gives each one a callback into
        /// this class, so its edits flow out through updateSource. Any other fill type, including
        /// null, throws NotSupportedException.
        /// </summary>
        private ViewModelBase GetContent(IContinuousFillColor fill)
        {
            if (fill is TwoColorContinuousFillColor minMaxFill)
                return new MinMaxContinuousColorSelectorVM(colorSource, minMaxFill, ApplyMinMaxColor);

            if (fill is ColorSchemeContinuousFillColor schemeFill)
            {
                return new ColorSchemeContinuousColorSelectorVM(schemeFill, projectPipeline, colorSchemeResolver,
                    colorSource.ToConverter(), DiscreteBrushRowPreference.SingleRow, ApplyColorSchemeColor);
            }

            throw new NotSupportedException($"Unsupported fill color: [{fill}]");
        }

        /// <summary>
        /// Fill used when the user switches to scheme mode: a scheme fill pointing at the page
        /// color scheme.
        /// </summary>
        private IContinuousFillColor GetDefaultColorScheme()
        {
            return new ColorSchemeContinuousFillColor(new PageColorSchemePointer());
        }

        /// <summary>
        /// Fill used when the user switches to min/max mode: white (255, 255, 255) as the first
        /// color and RGB (20, 150, 104) as the second.
        /// </summary>
        private IContinuousFillColor GetDefaultMinMaxColor()
        {
            return new TwoColorContinuousFillColor(ColorPointer.FromRgb(255, 255, 255),
                ColorPointer.FromRgb(20, 150, 104));
        }

        /// <summary>
        /// Maps the same two fill types as GetContent, so the selected mode always matches the
        /// sub-editor built for that fill.
        /// </summary>
        private ContinuousColorMode GetSelectedMode(IContinuousFillColor fill)
        {
            switch (fill)
            {
                case TwoColorContinuousFillColor _: return ContinuousColorMode.MinMaxColor;
                case ColorSchemeContinuousFillColor _: return ContinuousColorMode.ColorScheme;
            }

            throw new NotSupportedException($"Unsupported fill color: [{fill}]");
        }

        public void Dispose()
        {
            if (Content != null)
            {
                if (Content is IDisposable ct) ct.Dispose();
            }
        }

        public void OnModeSelectedCommand(ContinuousColorMode mode)
        {
            // Re-selecting the active mode is ignored, so clicking it again does not replace the
            // user's colors with the defaults.
            if (mode == modeSelector.SelectedMode) return;
            switch (mode)
            {
                case ContinuousColorMode.MinMaxColor:
                    var fill = GetDefaultMinMaxColor();
                    updateSource(fill);
                    break;
                case ContinuousColorMode.ColorScheme:
                    updateSource(GetDefaultColorScheme());
                    break;
                // The message names the enum type, not the unrecognized value.
                default: throw new NotImplementedException($"{mode.GetType().Name} is not supported.");
            }
        }

        /// <summary>
        /// A new sub-editor is built on every call, even when the fill keeps its type. Setting
        /// Content raises a change notification before the mode selector is updated.
        /// </summary>
        internal void UpdateFromSource(IContinuousFillColor fill)
        {
            if (fill == null) throw new ArgumentNullException(nameof(fill));
            Content = GetContent(fill);
            var mode = GetSelectedMode(fill);
            modeSelector.Update(mode);
        }
    }
}
