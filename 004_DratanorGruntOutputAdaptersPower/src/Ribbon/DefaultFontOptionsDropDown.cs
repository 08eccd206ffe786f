using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class DefaultFontOptionsDropDown : IFontOptionsDropDown
    {
        public DefaultFontOptionsDropDown()
        {
            // The ID is built from the command type's name, so renaming SetFontFamilyCommand
            // changes every option ID derived from it.
            DropDownID = "Dratanor.Grunt." + nameof(SetFontFamilyCommand);

            var builder = ImmutableArray.CreateBuilder<FontOption>();

            // Options keep the repository's order and are read once, so fonts added to the
            // repository later do not appear in this list.
            foreach (var fontOption in FontRepository.Instance.Fonts)
            {
                var option = new FontOption(DropDownID, fontOption.ID, fontOption.Name);
                builder.Add(option);
            }

            FontOptions = builder.ToImmutable();
        }

        public string DropDownID { get; }

        public ImmutableArray<FontOption> FontOptions { get; }
    }
}
