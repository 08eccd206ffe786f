/*
 * Contract for building a modifier suggestion source from a project.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Modification.Factories
{
    public interface IModifierSuggestionFactory
    {
        IModifierSource GetModifierSource(Project project);
    }
}
