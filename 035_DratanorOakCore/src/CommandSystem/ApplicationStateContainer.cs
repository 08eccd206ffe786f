/*
 * Exposes the running application's state to an outside client over a service connection named
 * "IntegrationTesting". The static Start method creates the single instance, but only when the
 * output adapter's type name contains "PowerPoint", and the constructor subscribes
 * ServiceClientOnRequestReceived to incoming requests. A snapshot request is answered at once with
 * TakeSnapshot, which nests the "UI" node from GetUIState and the "WindowInteraction" node from
 * GetWindowState under one "ProgramState" node. Navigation, selection and wait-for-idle requests
 * are queued on the dispatcher captured at construction and acknowledged straight away with a
 * default response.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;
using Dratanor.Communication.Service;
using Dratanor.Events;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Communication;
using Dratanor.Oak.Communication.ComPackages;
using Dratanor.Oak.Communication.DataContracts;
using Dratanor.Oak.Core.Communication;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Testing;
using Dratanor.Serialization;
using SimpleInjector;
using Dratanor.Communication;

namespace Dratanor.Oak.Core.CommandSystem
{
    [Obsolete]
    public class ApplicationStateContainer
    {
        /// <summary>
        /// Keeps the object built by Start referenced after Start returns; a later Start call
        /// overwrites it.
        /// </summary>
        private static ApplicationStateContainer _instance;

        private readonly IApplicationRoot _applicationRoot;
        private readonly Dispatcher _dispatcher;
        private readonly IServiceClient _serviceClient;

        private EventListener _listener;

        public ApplicationStateContainer(IApplicationRoot applicationRoot, ISerializationService serializationService, IIOFactory ioFactory)
        {
            _applicationRoot = applicationRoot ?? throw new ArgumentNullException(nameof(applicationRoot));
            // Captures the dispatcher of the thread running the constructor. Every BeginInvoke
            // below queues work on that thread, so construction is expected to happen on the UI
            // thread.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _serviceClient = new ServiceClient(serializationService, ioFactory, "IntegrationTesting");
            _listener.SubscribeStrong(_serviceClient.RequestReceived, ServiceClientOnRequestReceived);
        }

        /// <summary>
        /// The switch has no default case: a request of any other type returns with no response
        /// added. Any exception is written to the console and rethrown.
        /// </summary>
        private void ServiceClientOnRequestReceived(IServiceClient sender, RequestEventArgs args)
        {
            try
            {
                switch (args.Request)
                {
                    case GetSnapshotRequest _:
                        // Unlike the other cases, the snapshot is built on the thread that raised
                        // the event, not through the dispatcher.
                        var response = new GetSnapshotResponse(TakeSnapshot());
                         
                        args.AddResponse(response); 
                        break;
                    case NavigateToTabRequest request:
                        // The acknowledgement is added before the queued navigation runs, so it
                        // does not mean the navigation has finished.
                        _dispatcher.BeginInvoke((Action)(() => NavigateToTab(request.TabNavigation)));
                        args.AddResponse(new DefaultServiceResponse());
                        break;
                    case SelectionManagerPerformRequest request:
                        // Any ArgumentException from SelectionManagerPerform is raised later on
                        // the dispatcher thread. It is not caught by this handler, and the client
                        // has already received its default response.
                        _dispatcher.BeginInvoke((Action)(() => SelectionManagerPerform(request.Action, request.Type, request.InstanceFound)));
                        args.AddResponse(new DefaultServiceResponse());
                        break;
                    case WaitForIdleRequest _:
                        // Because of ApplicationIdle priority, the callback runs only after all
                        // higher-priority dispatcher work has drained. The IdleNotification
                        // therefore tells the client that the UI has settled.
                        _dispatcher.BeginInvoke((Action)(() =>
                        {
                            Console.WriteLine("::DEBUG::Idle");
                            Async.RunSync(() => _serviceClient.NotifyAsync(new IdleNotification()));
                        }), DispatcherPriority.ApplicationIdle);
                        args.AddResponse(new DefaultServiceResponse());
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: " + e.ToString());
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }

        public ProgramStateNode GetUIState()
        {
            var uiState = new ProgramStateNode("UI");

            return uiState;
        }

        public ProgramStateNode GetWindowState()
        {
            var windowState = new ProgramStateNode("WindowInteraction");

            var activeWindow = _applicationRoot.GlobalUIManager.ActiveWindow;
            // IndexOf gives -1 if the active page is not in the document's page list.
            var activePageIndex = activeWindow.Project.Document.Pages.IndexOf(activeWindow.ActivePage);

            windowState.Add(new ProgramStateNode("ActivePage")
                                {
                                    {"Index", activePageIndex}
                                });

            return windowState;
        }

        public Task NavigateToTab(TabNavigation tab)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Only TableObject is handled, and any other type returns false. instanceFound is a
        /// 1-based count across pages in page order. Example: pages holding 2 and 3 tables,
        /// instanceFound 4: page 0 gives 4&gt;2, so 2 remains and page becomes 1; then 2&lt;=3
        /// picks element 1 on page 1. A value of zero or less skips the loop and throws.
        /// </summary>
        public Task SelectionManagerPerform(SelectionAction action, Selection type, int instanceFound)
        {
            if (type == Selection.TableObject)
            {
                var page = 0;
                TableObject tableObject = null;
                while (tableObject == null && instanceFound > 0)
                {
                    var pageObjects = _applicationRoot.GlobalUIManager.ActiveWindow.Project.Document.Pages[page];
                    // The exact type is compared, so subclasses of TableObject are not counted.
                    var count = pageObjects.Objects.Count(x => x.GetType() == typeof(TableObject));
                    if (instanceFound > count)
                    {
                        instanceFound -= count;
                        ++page;
                    }
                    else
                    {
                        tableObject = (TableObject)pageObjects.Objects.Where(x => x.GetType() == typeof(TableObject)).ElementAt(instanceFound - 1);
                    }
                }
                if (tableObject == null)
                {
                    // The message shows instanceFound after the per-page subtraction, not the
                    // value that was passed in.
                    throw new ArgumentException($"Could not locate a {nameof(TableObject)} that was instance number {instanceFound} in the document.");
                }

                return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }

        public static void Start(Container container)
        {
            var globalUiManager = container.GetInstance<IApplicationRoot>();
            var outputAdapterName = globalUiManager.OutputAdapter.GetType().Name;

            // The case-sensitive name test means that, for any other output adapter, no service
            // client is created at all.
            if (!outputAdapterName.Contains("PowerPoint"))
            {
                return;
            }

            var settings = container.GetInstance<ISerializationService>();
            var ioSelector = container.GetInstance<IIOFactorySelector>();
            var ioFactory = ioSelector.Communication;
            
            _instance = new ApplicationStateContainer(globalUiManager, settings, ioFactory);
        }

        public Snapshot TakeSnapshot()
        {
            var program = new ProgramStateNode("ProgramState");

            var windowState = GetWindowState();
            var uiState = GetUIState();


            program.Add(uiState);
            program.Add(windowState);
            // The snapshot is tied to the active window's project, with the UI node added before
            // the window node.
            return new Snapshot(_applicationRoot.GlobalUIManager.ActiveWindow.Project, program);
        }
    }
}
