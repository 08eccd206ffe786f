using Dratanor.Oak.Core.NotificationSystem;
using SimpleInjector;

namespace Dratanor.Tests.Adapter;

internal sealed partial class ComposedWindow
{
    /// <summary>The application's notification source as 007 registers it.</summary>
    public IAppNotificationSource UseNotifications()
    {
        Container.Register<IAppNotificationSource, AppNotificationSource>(Lifestyle.Singleton);
        return Container.GetInstance<IAppNotificationSource>();
    }
}
