/*
 * Sets a template connection on a page object when it is templatable; any other page object is
 * returned as it is.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class UpdatePageObjectTemplateConnectionProcess : IProcess<IPageObject, IPageObject>
{
    private readonly TemplateConnection _templateConnection;

    public UpdatePageObjectTemplateConnectionProcess(TemplateConnection templateConnection)
    {
        _templateConnection = templateConnection;
    }

    public IPageObject Resolve(IPageObject input)
    {
        if (input is not ITemplatablePageObject templatablePageObject)
        {
            return input!;
        }

        return templatablePageObject.WithTemplateConnection(_templateConnection);
    }
}
