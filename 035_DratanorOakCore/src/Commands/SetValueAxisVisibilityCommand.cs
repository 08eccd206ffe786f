/*
 * Command data for showing or hiding a value axis. When ValueAxisKey is null and Show is true, the
 * handler acts on the secondary axis; Position is the placement an axis must have or be given.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetValueAxisVisibilityCommand(
    bool Show,
    PlotDefinitionKey PlotDefinitionKey,
    PageObjectKey PageObjectKey,
    ValueAxisKey? ValueAxisKey,
    Position Position);
