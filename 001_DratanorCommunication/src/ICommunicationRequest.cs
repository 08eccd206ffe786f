namespace Dratanor.Communication
{
   /// <summary>
   /// A message sent over a named pipe, answered by an ICommunicationResponse.
   /// </summary>
   public interface ICommunicationRequest
   {
   }
}
