/*
 * Carries one pushed notification to NotificationReceived handlers. ServiceClient creates it when
 * a ServicePushRequest arrives and does not read it back afterwards.
 */
using Dratanor.Communication.Service;
using System;

namespace Dratanor.Communication
{
    public class NotificationEventArgs : EventArgs
    {
        #region - Constructors -

        public NotificationEventArgs(IServicePush notification)
        {
            Notification = notification;
        }
        #endregion

        #region - Properties -

        public IServicePush Notification { get; }
        #endregion
    }
}
