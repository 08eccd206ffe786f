/*
 * Edits a color scheme property that is either a single color or a multi-color scheme, with a mode
 * selector beside an editor suited to the current pointer. The pointer's runtime type picks both
 * the editor in Content and the selected mode. Edits from the editor and mode switches go out as
 * new pointers through SetValueCommand. Content and the selector change only when UpdateValue is
 * called.
 */
namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    using Dratanor.Dynamic.Settings;
    using System;

    using Dratanor.Library.Commands;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.DocumentManagers;
    using Dratanor.Oak.Core.Enums;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Oak.UI.Controls;

    public sealed class ModableColorSchemeSelectorVM
        : PropertyModeEditVM, IDisposable, IPropertyEditVM<IColorSchemePointer>
    {
        private readonly IColorSwatchSource _colorSource;
        private readonly IDefaultColorSchemeResolver _defaultColorSchemeResolver;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IColorSchemeResolver _resolver;
        private ViewModelBase _content;
        private SettingModeSelectorVM<ColorSchemeSettingMode> _settingModeSelector;

        public ModableColorSchemeSelectorVM(
            IColorSchemePointer pointer, IProjectPipeline projectPipeline, IColorSwatchSource colorSource,
            IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver)
        {
            // The pointer is not stored: it only seeds the first editor and mode, so a null one is
            // rejected before either is built.
            if (pointer is null)
            {
                throw new ArgumentNullException(nameof(pointer));
            }

            this._projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            this._colorSource = colorSource
                                ?? throw new ArgumentNullException(nameof(colorSource));
            this._resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
            // This resolver is used only when the user switches mode, to supply the default scheme
            // for the new mode.
            this._defaultColorSchemeResolver = defaultColorSchemeResolver;

            this._content = GetContent(pointer);
            var selectedMode = GetSelectedMode(pointer);
            // The selector offers exactly the two modes, starts on the one matching the pointer,
            // and routes a choice to OnModeSelectedCommand.
            this._settingModeSelector = new SettingModeSelectorVM<ColorSchemeSettingMode>(selectedMode,
                    ColorSchemeSettingMode.SingleColorScheme, ColorSchemeSettingMode.MultiColorScheme)
                { ModeSelectedCommand = new RelayCommand<ColorSchemeSettingMode>(OnModeSelectedCommand) };
        }

        public ViewModelBase Content
        {
            get => this._content;
            private set => this.SetAndNotifyPropertyChanged(ref this._content, value);
        }

        public override IViewable ModeSelector => this._settingModeSelector;

        /// <summary>
        /// Every outgoing value passes through this command with a null check, so while it is
        /// unset, edits and mode switches are silently dropped.
        /// </summary>
        public System.Windows.Input.ICommand SetValueCommand { get; set; }

        private void ApplyColorScheme(IColorSchemePointer color)
        {
            this.SetValueCommand?.Execute(color);
        }

        private ViewModelBase GetContent(IColorSchemePointer pointer)
        {
            if (pointer is SingleColorSchemePointer p)
            {
                // A single scheme is edited as its one color, and each color the child editor
                // reports is wrapped back into a SingleColorSchemePointer before it is passed on.
                return new ColorPointerPropertyEditVM(this._colorSource, p.ColorPointer)
                {
                    SetValueCommand = new RelayCommand<IColorPointer>(
                        v =>
                        {
                            this.SetValueCommand?.Execute(new SingleColorSchemePointer(v));
                        }),
                };
            }
            else
            {
                // Any other pointer gets the full scheme selector, laid out in a single row, which
                // reports picks through ApplyColorScheme.
                return new ColorSchemeSelectorVM(
                    pointer, this._projectPipeline, this._resolver, this._colorSource.ToConverter(),
                    DiscreteBrushRowPreference.SingleRow,
                    this.ApplyColorScheme);
            }
        }

        private IColorSchemePointer GetDefaultMultiColorScheme(
            IProjectPipeline projectPipeline)
        {
            // The default is resolved for the project in the pipeline's last result, read at the
            // moment the mode is switched.
            var project = projectPipeline.LastResult.Project;
            return this._defaultColorSchemeResolver.GetDefaultMultiColorScheme(project);
        }

        private IColorSchemePointer GetDefaultSingleColorScheme(
            IProjectPipeline projectPipeline)
        {
            var project = projectPipeline.LastResult.Project;
            return this._defaultColorSchemeResolver.GetDefaultSingleColorScheme(project);
        }

        private ColorSchemeSettingMode GetSelectedMode(IColorSchemePointer pointer)
        {
            // Only a SingleColorSchemePointer maps to single mode, and every other implementation
            // counts as multi.
            if (pointer is SingleColorSchemePointer)
            {
                return ColorSchemeSettingMode.SingleColorScheme;
            }
            else
            {
                return ColorSchemeSettingMode.MultiColorScheme;
            }
        }

        public void Dispose()
        {
            if (this.Content is not null)
            {
                if (this.Content is System.IDisposable d)
                {
                    d.Dispose();
                }
            }
        }

        public void OnModeSelectedCommand(ColorSchemeSettingMode mode)
        {
            // Switching mode leaves Content alone and only sends out the new mode's default
            // scheme. The editor changes only if that value is later passed to UpdateValue.
            switch (mode)
            {
                case ColorSchemeSettingMode.SingleColorScheme:
                    this.SetValueCommand?.Execute(this.GetDefaultSingleColorScheme(this._projectPipeline));
                    break;
                case ColorSchemeSettingMode.MultiColorScheme:
                    this.SetValueCommand?.Execute(this.GetDefaultMultiColorScheme(this._projectPipeline));
                    break;
                default:
                    // Values outside the two offered modes throw.
                    throw new NotImplementedException(mode.GetType().Name + " is not supported.");
            }
        }

        public void UpdateValue(IColorSchemePointer pointer)
        {
            if (pointer is null)
            {
                throw new ArgumentNullException(nameof(pointer));
            }

            // A new editor is built on every update, even when the pointer kind has not changed,
            // and the selector is set to the matching mode.
            this.Content = this.GetContent(pointer);
            var selectedMode = this.GetSelectedMode(pointer);
            this._settingModeSelector.Update(selectedMode);
        }
    }
}
