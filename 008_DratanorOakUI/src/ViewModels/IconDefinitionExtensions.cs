using System.Collections.Immutable;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.UI.ViewModels
{
    public static class IconDefinitionExtensions
    {
        extension(IconDefinition icon)
        {
            /// <summary>
            /// The words the icon gallery's search finds an icon by: the catalogue holds only its name.
            /// </summary>
            public Keywords Keywords => new Keywords(icon.Name, ImmutableArray<string>.Empty);
        }
    }
}
