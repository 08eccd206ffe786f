/*
 * Contract for a service client that is started and stopped asynchronously, sends requests and
 * awaits their responses, pushes notifications, and raises events when requests or notifications
 * arrive.
 */
using System.Threading.Tasks;
using Dratanor.Events;

namespace Dratanor.Communication.Service
{
   public interface IServiceClient
   {
      #region Instance methods

      Task StartAsync();

      Task StopAsync();

      Task NotifyAsync(IServicePush notification);

      Task<ServiceRequestResponse> SendAsync(ICommunicationRequest request);

      #endregion

      #region Events

      IEvent<IServiceClient, RequestEventArgs> RequestReceived { get; }

      IEvent<IServiceClient, NotificationEventArgs> NotificationReceived { get; }


      #endregion
   }
}
