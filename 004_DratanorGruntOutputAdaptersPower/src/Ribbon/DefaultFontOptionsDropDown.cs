using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class DefaultFontOptionsDropDown : IFontOptionsDropDown
    {
        public DefaultFontOptionsDropDown()
        {
            // The ID carries the name of the font family command (Behavior's SetFontFamilyCommand,
            // which stays out of the build); every option ID is derived from it.
            DropDownID = "Dratanor.Grunt.SetFontFamilyCommand";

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
