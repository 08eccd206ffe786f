/*
 * Agenda page object that is modifiable and produces syntax nodes; WithIncludePositioning returns
 * an agenda with that flag changed.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.DocumentModel;

[AffectsFingerprint]
public interface IAgendaPageObject : IModifiablePageObject, ISyntaxNodeProducer
{
    bool IncludePositioning { get; }
    IAgendaPageObject WithIncludePositioning(bool @new);
}
