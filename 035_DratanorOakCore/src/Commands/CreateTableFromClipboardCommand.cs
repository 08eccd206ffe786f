/*
 * Declares the command for creating a table from clipboard content, with style import off by
 * default.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.Processes;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record CreateTableFromClipboardCommand(DataServiceEmbedState DataServiceEmbedState, bool ImportStyles = false);
