/*
 * Holds a source shape key, an ordered list of connected shape keys and the plot definition they
 * belong to.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed record DuplicateAuxiliaryShapeConnectedCommand(AuxiliaryShapeKey Key, ImmutableArray<AuxiliaryShapeKey> ConnectedKeys, PlotDefinitionKey PlotDefinitionKey);
