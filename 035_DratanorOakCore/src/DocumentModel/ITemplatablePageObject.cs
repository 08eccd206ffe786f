namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// A page object that can stay connected to the template it was inserted from.
/// </summary>
public interface ITemplatablePageObject : IPageObject
{
    TemplateConnection? TemplateConnection { get; }

    ITemplatablePageObject WithTemplateConnection(TemplateConnection? templateConnection);
}
