using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.StateMachine;
using Dratanor.Tests.PowerPoint;
using SimpleInjector;

namespace Dratanor.Tests.Adapter;

internal sealed partial class ComposedWindow
{
    private readonly EventSource<IApplication, DataEventArgs<IApplicationWindow>> _activeWindowChanged = new();
    private IApplication _hostApplication;

    /// <summary>
    /// The application's notifications as the composition joins them: their source as 007 registers it, the
    /// application state's effect handler and the global UI manager as 004 registers them, over the host application
    /// (no window active until <see cref="Activate"/>) and the adapter's binder of this window (its interface handler
    /// and command container). The manager is made and initialised as the adapter's start does.
    /// </summary>
    public void UseNotifications()
    {
        Container.Register<IAppNotificationSource, AppNotificationSource>(Lifestyle.Singleton);
        Container.Register<IStateMachineEffectHandler<ApplicationState>, ApplicationStateEffectHandler>(Lifestyle.Singleton);
        Container.RegisterInstance<Dratanor.Oak.Core.Resources.IDependencyFactory>(new DependencyFactory(Container));
        Container.Register<IGlobalUIManager, PowerPointGlobalUIManager>(Lifestyle.Singleton);
        Container.RegisterInstance(_hostApplication = FakeHost.Create<IApplication>(("ActiveWindowChanged", _activeWindowChanged.Get())));
        var binder = FakeHost.Create<IWindowBinder>(("Window", Window),
            ("UIHandler", (Func<IUIHandler>)Get<IUIHandler>), ("Commands", () => Commands));
        Container.RegisterInstance(FakeHost.Create<ISessionBinderManager>(("FindWindowBinder", (Func<object, IWindowBinder>)(w => w == Host.Window ? binder : null))));
        FakeHost.Of(Get<IApplicationStateManager>()).Members["UiStateChanged"] = Observable.Never<ApplicationStateUiOperation>();
        Get<IGlobalUIManager>().Initialize();
    }

    /// <summary>The host makes this window the active one.</summary>
    public void Activate()
    {
        var active = FakeHost.Create<IApplicationWindow>(("DocumentWindow", Host.Window));
        FakeHost.Of(_hostApplication).Members["ActiveWindow"] = active;
        _activeWindowChanged.Raise(_hostApplication, new DataEventArgs<IApplicationWindow>(active));
    }
}
