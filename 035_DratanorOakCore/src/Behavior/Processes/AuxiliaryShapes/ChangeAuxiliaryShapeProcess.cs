/*
 * Replaces one auxiliary shape in a project: Resolve gives VisitAuxiliaryShape a mapping that
 * returns the stored shape for the entry whose key matches, and each other shape unchanged.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;

/// <summary/>
public sealed class ChangeAuxiliaryShapeProcess : IProcess<Project, Project>
{
    private readonly IAuxiliaryShape _auxiliary;

    /// <summary/>
    public ChangeAuxiliaryShapeProcess(IAuxiliaryShape auxiliary)
    {
        _auxiliary = auxiliary;
    }

    /// <summary/>
    public Project Resolve(Project input) =>
        input.VisitAuxiliaryShape(x => x.Key != _auxiliary.Key ? x : _auxiliary);
}
