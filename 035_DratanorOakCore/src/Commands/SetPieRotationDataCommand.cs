/*
 * Immutable request to change a pie plot's rotation and, optionally, to set the exploded flag of
 * one series.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetPieRotationDataCommand(
    PageObjectKey PageObjectKey,
    PlotDefinitionKey PlotDefinitionKey,
    PieRotationData RotationData,
    (SeriesKey, bool)? Exploded);
