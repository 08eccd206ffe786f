/*
 * Immutable request to set category inversion on a radar plot definition.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetRadarCategoryInversionCommand(bool Inverted, PlotDefinitionKey PlotDefinitionKey);
