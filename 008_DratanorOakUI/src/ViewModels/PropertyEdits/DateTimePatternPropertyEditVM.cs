/*
 * View model for choosing a date/time format pattern from the presets of a preset container. Each
 * preset gets a preview: the current time formatted for the culture of the effective localization.
 * That localization is the modifier's own value when it is set to Manual, and the page object's
 * otherwise. Picking a preset emits its pattern as a manual value through SetValueCommand, and
 * picking a mode emits the current pattern with that mode. UpdateValue syncs the mode selector,
 * re-renders the previews only when the localization changed, and matches the selection against
 * the new pattern.
 */
using Dratanor.Dynamic.Settings;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Data.TextRendering;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Collections;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public class DateTimePatternPropertyEditVM :
        PropertyModeEditVM
    {
        private readonly IDateTimePresetContainer _presetManager;

        private LocalizationInfoState _localizationState;

        private DateTimeFormatModifier _modifier;

        private ImmutableArray<DateTimePresetVM> _options;

        private DateTimePresetVM? _selectedOption;

        private SettingModeSelectorVM<SettingMode> _settingModeSelector;

        public DateTimePatternPropertyEditVM(
                DateTimeFormatModifier modifier,
                IPageObject initialObject,
                IDateTimePresetContainer presetManager,
                DateTimeInvariantTextRenderer textRenderer,
                params SettingMode[] availableModes
        )
        {
            _modifier = modifier;
            _presetManager = presetManager;
            // The selector starts at the pattern's current mode and offers only availableModes.
            // Its choice goes to OnModeChanged.
            _settingModeSelector = new SettingModeSelectorVM<SettingMode>(
                    modifier.Pattern.Mode,
                    availableModes
            )
            {
                ModeSelectedCommand = new RelayCommand<SettingMode>(OnModeChanged)
            };
            // The order matters. The localization state must exist before AttachValuesToOptions
            // reads its culture, and the options must exist before SetSelectedOption searches
            // them. Notification is skipped here because nothing is bound yet.
            _localizationState = CalculateLocalizationInfo(initialObject, modifier);
            _options = presetManager.Presets.Select(x => CreateViewModel(x, textRenderer)).ToImmutableArray();
            AttachValuesToOptions();
            SetSelectedOption(_modifier, notify: false);
        }

        public override IViewable ModeSelector => _settingModeSelector;

        public IEnumerable<object> Options
        {
            get
            {
                // A Separator is yielded before every preset marked IsSeparated, so this sequence
                // can be longer than _options.
                foreach (var option in _options)
                {
                    if (option.Preset.IsSeparated)
                    {
                        yield return new Separator();
                    }

                    yield return option;
                }
            }
        }

        public DateTimePresetVM? SelectedOption
        {
            get => _selectedOption;
            set
            {
                // The pattern is emitted only when the selection really changed and the chosen
                // option has a format. Selecting null emits nothing.
                if (SetAndNotifyPropertyChanged(ref _selectedOption, value))
                {
                    if (value?.Format is { } format)
                    {
                        var result = format.Pattern;
                        OnValueChanged(result);
                    }
                }
            }
        }

        public ICommand? SetValueCommand { get; set; }

        private void AttachValuesToOptions()
        {
            // One timestamp is taken for all previews, so every option shows the same instant. The
            // previews are rebuilt only when the localization changes.
            var now = GetPreviewValue();
            var culture = _localizationState.Culture;
            foreach (var option in _options)
            {
                var format = _presetManager.GetFormat(
                        option.Preset,
                        culture.DateTimeFormat
                );
                var dateTimeInvariant = new DateTimeInvariant(now, format);
                option.UpdateValue(dateTimeInvariant, culture);
            }
        }

        private static LocalizationInfoState CalculateLocalizationInfo(IPageObject pageObject, DateTimeFormatModifier modifier)
        {
            var invariantCulture = CultureInfo.InvariantCulture;
            LocalizationInfo localizationInfo;
            // A Manual localization on the modifier overrides the localization of the page object.
            if (modifier.Localization.Mode == SettingMode.Manual)
            {
                localizationInfo = modifier.Localization.Value;
            }
            else
            {
                localizationInfo = pageObject.LocalizationInfo;
            }

            var culture = CultureInfoProvider.Get(localizationInfo.Locale, invariantCulture);

            return new LocalizationInfoState(localizationInfo, culture);
        }

        private static DateTimePresetVM CreateViewModel(DateTimePreset input, DateTimeInvariantTextRenderer renderer)
        {
            return new DateTimePresetVM(input, renderer);
        }

        private static DateTime GetPreviewValue()
        {
            return DateTime.Now;
        }

        private void OnModeChanged(SettingMode mode)
        {
            // WithMode keeps the current pattern value and changes only its mode.
            var modifier = _modifier.Pattern.WithMode(mode);
            SetValueCommand?.Execute(modifier);
        }

        private void OnValueChanged(string? pattern)
        {
            SetValueCommand?.Execute(ModableValue<string?>.Manual(pattern));
        }

        private void SetSelectedOption(DateTimeFormatModifier modifier, bool notify)
        {
            // In non-Manual modes, the method returns without changing the current selection and
            // without raising a notification.
            if (modifier.Pattern.Mode is not SettingMode.Manual) return;

            var pattern = modifier.Pattern.Value;
            if (pattern is null)
            {
                _selectedOption = null;
            }
            else if (pattern.Length > 0 && pattern[0] is '[' && TryGetPrefix(pattern, out var prefix))
            {
                // A pattern that starts with a bracketed prefix is matched by that prefix alone.
                // For example, "[x]HH:mm" gives the prefix "[x]", and the first option whose
                // pattern starts with "[x]" is selected. If no option matches, the selection
                // becomes null.
                _selectedOption = _options.FirstOrDefault(x => x.Format?.Pattern.StartsWith(prefix) ?? false);
            }
            else
            {
                // Other patterns need an exact match with an option's pattern, and the selection
                // is null when none matches.
                _selectedOption = _options.FirstOrDefault(x => x.Format?.Pattern == pattern);
            }

            if (notify)
            {
                OnPropertyChanged(nameof(SelectedOption));
            }
        }

        private bool TryGetPrefix(string pattern, out string prefix)
        {
            // The search starts at index 1 to skip the opening bracket. The first ']' ends the
            // prefix, including that bracket. With no ']', the result is false and the caller
            // falls back to the exact comparison.
            for (var i = 1; i < pattern.Length; i++)
            {
                if (pattern[i] is ']')
                {
                    prefix = pattern.Substring(0, i + 1);
                    return true;
                }
            }
            prefix = null!;
            return false;
        }

        private void UpdateLocalizationState(IModifiablePageObject pageObject, DateTimeFormatModifier modifier)
        {
            var localizationState = CalculateLocalizationInfo(pageObject, modifier);
            // An unchanged localization keeps the existing previews and their timestamp.
            if (localizationState.Localization.Equals(_localizationState.Localization)) return;

            _localizationState = localizationState;
            AttachValuesToOptions();
        }

        public void UpdateValue(DateTimeFormatModifier modifier, IModifierResult modifierResult)
        {
            _modifier = modifier;
            // The mode selector is updated before the selection, because SetSelectedOption only
            // acts in Manual mode.
            _settingModeSelector.Update(modifier.Pattern.Mode);
            UpdateLocalizationState(modifierResult.PageObjectResult.ModifiablePageObject, modifier);
            SetSelectedOption(modifier, notify: true);
        }

        private sealed record LocalizationInfoState(
                LocalizationInfo Localization,
                CultureInfo Culture
        );
    }
}
