/*
 * Holds a request to move a series of a plot definition on a page object to an axis at a given
 * position.
 */
using Dratanor.Analytics;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands;

public sealed record MoveSeriesToAxisWithPositionCommand(Position Position, SeriesKey SeriesKey, PlotDefinitionKey PlotDefinitionKey, PageObjectKey PageObjectKey);
