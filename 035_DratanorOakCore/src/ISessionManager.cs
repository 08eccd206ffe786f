/*
 * Creates a session from a project and a font repository, removes sessions, and enumerates the
 * sessions it holds.
 */
namespace Dratanor.Oak.Core
{
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Resources;
    using System.Collections.Generic;

    public interface ISessionManager : IEnumerable<ISession>
    {
        ISession CreateSession(Project project, ISessionFontRepository sessionFontRepository);

        void Remove(ISession session);
    }
}
