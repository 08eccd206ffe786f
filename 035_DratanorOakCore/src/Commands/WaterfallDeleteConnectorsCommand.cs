using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to delete one or more waterfall connectors.
/// </summary>
/// <param name="PageObjectKey">Key to the page object.</param>
/// <param name="Connectors">The connectors to delete.</param>
public sealed record WaterfallDeleteConnectorsCommand(PageObjectKey PageObjectKey, ImmutableArray<WaterfallConnectorDefinition> Connectors);
