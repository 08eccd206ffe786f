/*
 * Resolves the agenda structure result for the page object identified by a key.
 */
namespace Dratanor.Oak.Core.Agenda
{
    using Dratanor.Oak.Core.DocumentModel;

    public interface IAgendaStructureResultFactory
    {
        IAgendaStructureResult Resolve(PageObjectKey key);
    }
}
