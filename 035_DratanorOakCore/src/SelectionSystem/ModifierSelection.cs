using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <param name="ModifierAuxiliarySelections">A collection of selections referencing a modifier's auxiliaries.</param>
public sealed record ModifierSelection(ModifierKey ModifierKey, ImmutableArray<SingleAuxiliarySelection> ModifierAuxiliarySelections, PlotSelection PlotSelection);
