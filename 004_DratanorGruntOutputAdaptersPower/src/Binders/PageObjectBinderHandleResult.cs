namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    using Dratanor.Elements.Results;
    using Dratanor.Oak.Core.DocumentModel;

    /// <summary>
    /// What a page object binder prepared in the background: the object, its render result and the
    /// graphics to write to the shape, or null when the shape is already up to date.
    /// </summary>
    public sealed record PageObjectBinderHandleResult(IPageObject PageObject, RenderResult RenderResult, PowerPointGraphicsResult? RenderApplication);
}
