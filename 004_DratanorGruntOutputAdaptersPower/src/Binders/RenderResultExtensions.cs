using Dratanor.Elements.Results;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public static class RenderResultExtensions
{
    /// <summary>
    /// A page object's render result is an error object's when its one child is the error box that
    /// the project render process (or a failed render) puts in the object's place.
    /// </summary>
    public static bool IsErrorPageObject(this RenderResult renderResult) =>
        renderResult.ChildResults.Length == 1 && renderResult.ChildResults[0].Element is PageObjectErrorElement;
}
