/*
 * Creates a page-object template for a Gantt object, colored through the given color scheme
 * pointer.
 */
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Services;

public interface IGanttObjectTemplateFactory
{
    ITemplate<IPageObject> Create(IColorSchemePointer colorScheme);
}
