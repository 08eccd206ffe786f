/*
 * Contract for server-side code that turns one incoming request into an asynchronous response.
 */
using System.Threading.Tasks;

namespace Dratanor.Communication
{
   public interface ICommunicationServerHandler
   {
      #region Instance methods

      Task<ICommunicationResponse> HandleRequest(ICommunicationRequest request);

      #endregion
   }
}
