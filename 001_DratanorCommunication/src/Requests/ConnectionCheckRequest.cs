/*
 * Request with no data of its own; its nested serializer registers no members, so the type alone
 * is what gets sent.
 */
namespace Dratanor.Communication.Requests
{
   public class ConnectionCheckRequest : ICommunicationRequest
   {
      public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<ConnectionCheckRequest>
      {
         #region Protected methods

         protected override void Configure()
         {

         }

         #endregion
      }
   }
}
