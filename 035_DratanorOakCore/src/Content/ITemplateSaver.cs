using System.Threading.Tasks;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.Core.Content;

/// <summary>
/// Used to save script page <see cref="Dratanor.Oak.Core.IO.PageObjectResourceData"/> as templates.
/// </summary>
public interface ITemplateSaver
{
    /// <summary>
    /// Writes the page object data to the destination under the given name.
    /// </summary>
    Task Save(string name, PageObjectResourceData data, ITemplateSourceCrate destination);
}
