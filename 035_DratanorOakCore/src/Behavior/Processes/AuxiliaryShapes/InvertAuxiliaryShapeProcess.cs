/*
 * Inverts one auxiliary shape, picked by key, within a project: Resolve passes the private Visit
 * method to VisitAuxiliaryShape as the per-shape mapping.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;

/// <summary/>
public class InvertAuxiliaryShapeProcess : IProcess<Project, Project>
{
    private readonly AuxiliaryShapeKey _key;

    /// <summary/>
    public InvertAuxiliaryShapeProcess(AuxiliaryShapeKey key)
    {
        _key = key;
    }

    private IAuxiliaryShape Visit(IAuxiliaryShape auxiliaryShape)
    {
        var key = auxiliaryShape.Key;

        if (_key != key)
        {
            return auxiliaryShape;
        }

        // Only shapes that implement IInvertibleAuxiliaryShape can flip; a matching shape of
        // another type is returned as is, so the process then changes nothing.
        if (auxiliaryShape is IInvertibleAuxiliaryShape invertible)
        {
            return invertible.Invert();
        }

        return auxiliaryShape;
    }

    /// <summary/>
    public Project Resolve(Project input) =>
        input.VisitAuxiliaryShape(new Func<IAuxiliaryShape, IAuxiliaryShape>(Visit));
}
