/*
 * Builds the list of date and time format presets for one culture, each showing the current time
 * as a preview, and tracks which preset matches the current pattern. The constructor resolves each
 * preset's format before it appends the extra option, because that option carries its own value
 * built from the source default pattern. Only then does it pick the initial selection, without
 * raising a notification. When the user picks an option, its pattern goes out through
 * SetValueCommand. When the pattern changes from outside, UpdateValue reselects by setting the
 * field directly, so the command is not executed again.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public sealed class DateTimePatternPresetsVM : ViewModelBase
    {
        private readonly CultureInfo _cultureInfo;
        private readonly IDateTimePresetContainer _presetManager;
        private readonly IDateTimeInvariantTextRenderer _textRenderer;
        /// <summary>
        /// Presets in display order; the option for the source default pattern, when present, is
        /// always last.
        /// </summary>
        private ImmutableArray<DateTimePresetVM> _options;
        private string _pattern;
        private DateTimePresetVM _selectedOption;

        public DateTimePatternPresetsVM(
            string currentPattern,
            string sourceDefaultPattern,
            CultureInfo cultureInfo,
            IDateTimePresetContainer presetManager,
            IDateTimeInvariantTextRenderer textRenderer,
            DatePresetGranularityType granularityType = DatePresetGranularityType.All)
        {
            _pattern = currentPattern;
            _cultureInfo = cultureInfo;
            _presetManager = presetManager;
            _textRenderer = textRenderer;

            _options = presetManager.GetPresetsBy(granularityType)
                .Select(x => CreateViewModel(x, textRenderer))
                .ToImmutableArray();

            AttachValuesToOptions();
            AddSourceFormatPatternToOptions(sourceDefaultPattern);
            SetSelectedOption(_pattern, false);
        }

        /// <summary>
        /// Yields a Separator before each option whose preset is marked separated, except the first
        /// item. For presets A, B (separated), C this gives A, Separator, B, C.
        /// </summary>
        public IEnumerable<object> Options
        {
            get
            {
                var isFirst = true;
                foreach (var option in _options)
                {
                    if (option.Preset.IsSeparated && !isFirst)
                    {
                        yield return new Separator();
                    }

                    isFirst = false;
                    yield return option;
                }
            }
        }

        public DateTimePresetVM SelectedOption
        {
            get => _selectedOption;
            set
            {
                // The pattern is forwarded only when the setter reports a change and the new
                // option has a format, so clearing the selection sends nothing.
                if (SetAndNotifyPropertyChanged(ref _selectedOption, value, nameof(SelectedOption)))
                {
                    if (value?.Format != null)
                    {
                        OnValueChanged(value.Format.Pattern);
                    }
                }
            }
        }

        public ICommand SetValueCommand { get; set; }

        /// <summary>
        /// Skipped when a preset already produces the source default pattern; otherwise that
        /// pattern gets its own option so it can still be shown and selected.
        /// </summary>
        private void AddSourceFormatPatternToOptions(string sourceDefaultPattern)
        {
            if (_options.Any(x => x.Format.Pattern == sourceDefaultPattern))
            {
                return;
            }

            var customOption = CreateCustomPresetOption(_pattern);
            var value = new DateTimeInvariant(GetPreviewValue(), new DateTimeInvariantFormat(sourceDefaultPattern));
            customOption.UpdateValue(value, _cultureInfo);
            _options = _options.Add(customOption);
        }

        private void AttachValuesToOptions()
        {
            // One timestamp is shared by all previews in this pass.
            var previewValue = GetPreviewValue();
            foreach (var option in _options)
            {
                var format = _presetManager.GetFormat(option.Preset, _cultureInfo.DateTimeFormat);
                var value = new DateTimeInvariant(previewValue, format);
                option.UpdateValue(value, _cultureInfo);
            }
        }

        private DateTimePresetVM CreateCustomPresetOption(string dateFormat)
        {
            return CreateViewModel(
                new DateTimePreset(new DateTimePresetKey(999), "Custom Excel", DatePresetGranularityType.Custom, false),
                _textRenderer);
        }

        private static DateTimePresetVM CreateViewModel(DateTimePreset input, IDateTimeInvariantTextRenderer renderer)
        {
            return new DateTimePresetVM(input, renderer);
        }

        private static DateTime GetPreviewValue()
        {
            // Local current time, so previews reflect the moment the list was built.
            return DateTime.Now;
        }

        private void OnValueChanged(string pattern)
        {
            SetValueCommand?.Execute(pattern);
        }

        /// <summary>
        /// Null clears the selection. A pattern starting with a bracketed prefix matches the first
        /// option whose pattern starts with that prefix, so "[abc]d" matches an option with
        /// "[abc]yyyy". Anything else, including an empty string or a "[" with no closing bracket,
        /// needs an exact match.
        /// </summary>
        private void SetSelectedOption(string initialPattern, bool notify)
        {
            if (initialPattern == null)
            {
                _selectedOption = null;
            }
            else if (initialPattern.Length > 0 && initialPattern[0] == '[' && TryGetPrefix(initialPattern, out var prefix))
            {
                _selectedOption = _options.FirstOrDefault(x => x.Format?.Pattern.StartsWith(prefix) ?? false);
            }
            else
            {
                _selectedOption = _options.FirstOrDefault(x => x.Format?.Pattern == initialPattern);
            }

            if (notify)
            {
                OnPropertyChanged(nameof(SelectedOption));
            }
        }

        private bool TryGetPrefix(string pattern, out string prefix)
        {
            // Scanning starts after the opening bracket and stops at the first ']'; the prefix
            // includes both brackets, so "[]x" yields "[]".
            for (var i = 1; i < pattern.Length; i++)
            {
                if (pattern[i] == ']')
                {
                    prefix = pattern.Substring(0, i + 1);
                    return true;
                }
            }

            prefix = null;
            return false;
        }

        public void UpdateValue(string pattern)
        {
            // The field is set directly rather than through SelectedOption, so only
            // PropertyChanged is raised.
            _pattern = pattern;
            SetSelectedOption(_pattern, true);
        }
    }
}
