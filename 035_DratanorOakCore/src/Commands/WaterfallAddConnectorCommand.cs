/*
 * Immutable request record that pairs a page object key with the WaterfallConnectorDefinition it
 * carries as Connector.
 */
using Dratanor.Logging;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

public sealed record WaterfallAddConnectorCommand( PageObjectKey             PageObjectKey
                                                 , WaterfallConnectorDefinition   Connector
                                                         );
