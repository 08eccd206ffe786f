/*
 * Saves the page object identified by the stored key as a named template. Resource data is built
 * from the project the pipeline most recently received, then handed to the template saver together
 * with the name and target crate.
 */
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Templates;

public sealed class PageObjectTemplateSaving : ITemplateSaving
{
    public PageObjectTemplateSaving(PageObjectKey pageObjectKey,
                                    IProjectPipeline pipeline,
                                    IPageObjectResourceDataFactory pageObjectResourceDataFactory,
                                    ITemplateSaver templateSaver)
    {
        _pageObjectKey = pageObjectKey;
        _pipeline = pipeline;
        _pageObjectResourceDataFactory = pageObjectResourceDataFactory;
        _templateSaver = templateSaver;
    }

    public void Save(string name, ITemplateSourceCrate crate)
    {
        // Reads the pipeline's latest input at call time, so the saved template reflects the
        // project as it stands when Save runs.
        var project = _pipeline.LastInput;
        var resourceData = _pageObjectResourceDataFactory.Create(project, _pageObjectKey);

        _templateSaver.Save(name, resourceData, crate);
    }

    private readonly PageObjectKey _pageObjectKey;
    private readonly IPageObjectResourceDataFactory _pageObjectResourceDataFactory;
    private readonly IProjectPipeline _pipeline;
    private readonly ITemplateSaver _templateSaver;
}
