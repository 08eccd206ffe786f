using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

/// <summary>
/// Clones auxiliary shapes, using the plot definition's shapes for matching.
/// </summary>
public interface IAuxiliaryShapeCloner
{
    /// <summary>
    /// Clones the source auxiliary shape with the matching aux shapes from the collection of plot def aux shapes.
    /// </summary>
    /// <param name="source">
    /// The auxiliary shape that serves as the source and template for the clone.
    /// </param>
    /// <param name="plotDefAuxShapes">
    /// The collection of auxiliary shapes defined at the plot definition level, used to find the matching aux shape and
    /// compare with the <paramref name="source"/> auxiliary shape.
    /// </param>
    /// <returns>
    /// A new instance of the auxiliary shape that is a clone of the source, adjusted according to the matching
    /// auxiliary shape found in the plot definition auxiliary shapes.
    /// </returns>
    IAuxiliaryShape Clone(
        IAuxiliaryShape source,
        ImmutableArray<IAuxiliaryShape> plotDefAuxShapes);

    /// <summary>
    /// Tells whether this cloner handles the given source shape; check it before calling Clone.
    /// </summary>
    bool IsMatching(IAuxiliaryShape source);
}
