/*
 * Command to insert a page object from resource data, with data-service embed and link choices.
 */
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Commands
{
  public sealed record InsertPageObjectFromResourceDataCommand(PageObjectResourceData PageObjectResourceData, DataServiceEmbedState EmbedState, DataServiceLinkOptions LinkState) ;
}
