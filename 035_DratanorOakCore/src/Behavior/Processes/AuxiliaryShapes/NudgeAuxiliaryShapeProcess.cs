/*
 * Moves every auxiliary shape whose key is in a given set by a fixed offset: each visited shape
 * goes through Nudge when its key matches and is left untouched otherwise.
 */
using System.Collections.Immutable;
using System.Numerics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;

/// <summary/>
public sealed class NudgeAuxiliaryShapeProcess : IProcess<Project, Project>
{
    /// <summary>
    /// A hash set makes each membership test cheap; an empty set leaves all shapes unmoved.
    /// </summary>
    private readonly ImmutableHashSet<AuxiliaryShapeKey> _auxiliaryShapeKeys;
    private readonly Vector2 _delta;

    /// <summary/>
    public NudgeAuxiliaryShapeProcess(ImmutableHashSet<AuxiliaryShapeKey> auxiliaryShapeKeys, Vector2 delta)
    {
        _auxiliaryShapeKeys = auxiliaryShapeKeys;
        _delta = delta;
    }

    /// <summary/>
    public Project Resolve(Project input) =>
        input.VisitAuxiliaryShape(x => _auxiliaryShapeKeys.Contains(x.Key) ? x.Nudge(_delta) : x);
}
