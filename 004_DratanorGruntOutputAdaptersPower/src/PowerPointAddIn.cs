using System;
using System.Reactive.Concurrency;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Composition;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Composition;
using Dratanor.Oak.Core;
using Dratanor.Office.Augmentation.Services;
using Extensibility;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint;

/// <summary>
/// The object PowerPoint loads as the add-in. When PowerPoint connects it and hands over its
/// Application (OnConnection), it composes the add-in's classes (the default and the PowerPoint
/// registrators), initializes the core on PowerPoint's UI thread and starts the PowerPoint wrapper
/// over that Application; PowerPoint then takes the ribbon from it: asked for its ribbon
/// (IRibbonExtensibility), the add-in answers with the composed ribbon, which PowerPoint then asks for
/// the ribbon's markup and calls back. OnDisconnection disposes it.
/// </summary>
[ComVisible(true)]
public sealed class PowerPointAddIn : IDTExtensibility2, ICustomQueryInterface, IDisposable
{
    private ApplicationBootstrap<PowerPointAdapter>? _bootstrap;

    /// <summary>
    /// The ribbon that PowerPoint asks for its markup and calls back; null until connected.
    /// </summary>
    public Microsoft.Office.Core.IRibbonExtensibility? Ribbon { get; private set; }

    /// <summary>
    /// Runs on the thread that PowerPoint connects the add-in on; its dispatcher becomes the add-in's
    /// UI dispatcher.
    /// </summary>
    public async Task Connect(Microsoft.Office.Interop.PowerPoint.Application com_application)
    {
        if (com_application == null)
        {
            throw new ArgumentNullException(nameof(com_application));
        }

        if (_bootstrap != null)
        {
            throw new InvalidOperationException("The add-in is already connected");
        }

        var dispatcher = Dispatcher.CurrentDispatcher;
        var powerPointRegistrator = new PowerPointCompositionRegistrator(new DispatcherSynchronizationContext(dispatcher));

        _bootstrap = new ApplicationBootstrap<PowerPointAdapter>();
        _bootstrap.AddRegistrator(new DefaultCompositionRegistrator(new DispatcherScheduler(dispatcher)));
        _bootstrap.AddRegistrator(powerPointRegistrator);

        var applicationRoot = _bootstrap.Start();
        var container = powerPointRegistrator.Container;
        Ribbon = container.GetInstance<Dratanor.Office.Ribbon>();

        // The adapter subscribes to the wrapper's Started while the core initializes, so starting
        // the wrapper afterwards binds the presentations already open.
        await applicationRoot.InitializeAsync(dispatcher);
        container.GetInstance<Dratanor.PowerPoint.Augmentation.Application>()
            .Start(com_application, container.GetInstance<IWin32Api>());
    }

    public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
    {
        if (Ribbon != null && iid == typeof(Microsoft.Office.Core.IRibbonExtensibility).GUID)
        {
            ppv = Marshal.GetComInterfaceForObject(Ribbon, typeof(Microsoft.Office.Core.IRibbonExtensibility));
            return CustomQueryInterfaceResult.Handled;
        }

        ppv = IntPtr.Zero;
        return CustomQueryInterfaceResult.NotHandled;
    }

    public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
    {
        Connect((Microsoft.Office.Interop.PowerPoint.Application)Application).Forget();
    }

    public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
    {
        Dispose();
    }

    public void OnAddInsUpdate(ref Array custom)
    {
    }

    public void OnStartupComplete(ref Array custom)
    {
    }

    public void OnBeginShutdown(ref Array custom)
    {
    }

    public void Dispose()
    {
        _bootstrap?.Dispose();
        _bootstrap = null;
        Ribbon = null;
    }
}
