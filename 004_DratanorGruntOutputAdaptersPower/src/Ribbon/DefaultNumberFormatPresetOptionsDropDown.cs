/*
 * Builds the number-format dropdown once, with one option for each entry in
 * NumberFormatPresetRepository.DefaultPresets, kept in the repository's order. Every option is
 * given the dropdown ID, which works as a prefix for the option IDs.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class DefaultNumberFormatPresetOptionsDropDown : INumberFormatPresetOptionsDropDown
    {
        public DefaultNumberFormatPresetOptionsDropDown()
        {
            // The ID comes from nameof(SetNumberFormatCommand), so renaming that type changes this
            // ID as well as every option ID derived from it.
            DropDownID = "Dratanor.Grunt." + nameof(SetNumberFormatCommand);

            var presets = NumberFormatPresetRepository.DefaultPresets;
            // The builder's capacity is set to the preset count so that adding the options does
            // not make it grow again.
            var builder = ImmutableArray.CreateBuilder<NumberFormatPresetOption>(presets.Length);

            foreach (NumberFormatPreset preset in presets)
            {
                NumberFormatPresetOption option = new NumberFormatPresetOption(DropDownID, preset);
                builder.Add(option);
            }

            // ToImmutable hands out a fixed array, so the options cannot change after
            // construction.
            PresetOptions = builder.ToImmutable();
        }

        #region INumberFormatPresetOptionsDropDown

        public string DropDownID { get; }

        public ImmutableArray<NumberFormatPresetOption> PresetOptions { get; }

        #endregion // INumberFormatPresetOptionsDropDown
    }
}
