namespace Dratanor.Communication
{
   /// <summary>
   /// The answer to an ICommunicationRequest.
   /// </summary>
   public interface ICommunicationResponse
   {
   }
}
