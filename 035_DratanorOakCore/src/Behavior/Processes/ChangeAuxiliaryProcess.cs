/*
 * Puts the stored auxiliary in place of each project auxiliary whose Key equals its own and
 * returns the visited project; auxiliaries with other keys, or all of them when none match, come
 * back unchanged.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class ChangeAuxiliaryProcess : IProcess<Project, Project>
    {
        private readonly IModifierAuxiliary _auxiliary;

        public ChangeAuxiliaryProcess(IModifierAuxiliary auxiliary)
        {
            _auxiliary = auxiliary;
        }

        public Project Resolve(Project input)
        {
            return input.VisitAuxiliary(x => x.Key == _auxiliary.Key ? _auxiliary : x);
        }
    }
}
