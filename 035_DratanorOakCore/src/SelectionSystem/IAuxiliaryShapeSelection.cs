/*
 * Resolves a sequence of auxiliary shape keys from a plot definition.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IAuxiliaryShapeSelection
{
    IEnumerable<AuxiliaryShapeKey> ResolveKeys(IPlotDefinition result);
}
