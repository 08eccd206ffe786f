using System.Reactive.Concurrency;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Decorators;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using Dratanor.Tests.OakCore.App;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi;
using SimpleInjector;

namespace Dratanor.Tests.Adapter;

internal sealed partial class ComposedWindow
{
    /// <summary>
    /// The operations sent to the window's interface handler, in order (004's UIHandler, which the composition
    /// registers per window, carries them out in WPF, which cannot load here).
    /// </summary>
    public List<IUIOperation> Interface { get; } = new();

    private IUIHandler InterfaceHandler() => FakeHost.Create<IUIHandler>(("Execute", (Action<IUIOperation>)Interface.Add));

    /// <summary>
    /// The web API's clients as 007 registers them, at the base URL a setting names (the settings file stands in as
    /// a flag source that names the test's server), over an environment of this machine (the registry environment
    /// reads the Windows registry).
    /// </summary>
    public void OverWebApi(string apiBaseUrl)
    {
        Container.Options.AllowOverridingRegistrations = true;
        Container.RegisterInstance<IFeatureFlagConfiguration>(CompositeFeatureFlagConfiguration.Create(
            FakeHost.Create<IFeatureFlagConfiguration>(("GetString", (Func<string, string>)(key => key == "LegacyDratanorApiBaseUrl" ? apiBaseUrl : null))),
            new DefaultFeatureFlagConfiguration()));
        Container.Options.AllowOverridingRegistrations = false;
        Container.RegisterInstance<IEnvironment>(new WebLogTests.Environment());
        Container.Register<IProxyConfiguration, DefaultProxyConfiguration>(Lifestyle.Singleton);
        Container.Register<Dratanor.Oak.Core.Decorators.IHttpClientFactory, ProxyAwareHttpClientFactory>(Lifestyle.Singleton);
        Container.Register<IWebApiClientFactory, WebApiClientFactory>(Lifestyle.Singleton);
        Container.Register<IWebApiClient, WebApiClientProxy>(Lifestyle.Singleton);
        Container.Register<ICloudClient, CloudClient>(Lifestyle.Singleton);
    }

    /// <summary>
    /// The application's state machine as 004 registers it, in place of the state the window was made with: it
    /// hands each effect to the handler the generated list registers for it. Its timer runs on the thread pool in
    /// place of the dispatcher.
    /// </summary>
    public IApplicationStateManager UseLicenceManager()
    {
        Container.Options.AllowOverridingRegistrations = true;
        Container.Register<IApplicationStateManager, ApplicationStateManager>(Lifestyle.Singleton);
        Container.Options.AllowOverridingRegistrations = false;
        Container.Register<IStateMachineEffectHandler<ApplicationState>, ApplicationStateEffectHandler>(Lifestyle.Singleton);
        Container.RegisterInstance<Dratanor.Oak.Core.Resources.IDependencyFactory>(new DependencyFactory(Container));
        Container.RegisterInstance<IScheduler>(Scheduler.Default);
        Container.Register<ITimerFactory, TimerFactory>(Lifestyle.Singleton);
        return Container.GetInstance<IApplicationStateManager>();
    }
}
