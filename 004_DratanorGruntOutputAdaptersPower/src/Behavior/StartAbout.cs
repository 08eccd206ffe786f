/*
 * Opens the "About Grunt" window from a PowerPoint command and starts a software version check in
 * the background. StartAboutBlueprint builds a StartAboutCommand from the adapter's application
 * root and hands it to the UI manager's stateful handler container.
 * StartAboutCommandHandler.Execute then asks the UI manager to show a window whose content creator
 * builds the view model and starts CheckVersion without awaiting it. The handler's view model
 * field is the state they share: the check reports its outcome into whichever view model the
 * creator last stored.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Library;
using Dratanor.Library.Asynchronous;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Versioning;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.Views;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public class StartAboutCommand
    {
        #region Constructors

        /// <summary>
        /// Every dependency is rejected when null, so the handler can read these properties without
        /// further checks; the UI manager arrives as a factory and is resolved only when the
        /// command executes.
        /// </summary>
        public StartAboutCommand(Func<IUIManager> uiManagerFactory, Oak.Core.Environment.IEnvironment environment,
            ILicenseManager licenseManager, SoftwareManager softwareManager)
        {
            UiManagerFactory = uiManagerFactory ?? throw new ArgumentNullException(nameof(uiManagerFactory));
            Environment = environment ?? throw new ArgumentNullException(nameof(environment));
            LicenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
            SoftwareManager = softwareManager ?? throw new ArgumentNullException(nameof(softwareManager));
        }

        #endregion Constructors

        #region Properties

        public Oak.Core.Environment.IEnvironment Environment { get; }
        public ILicenseManager LicenseManager { get; }
        public SoftwareManager SoftwareManager { get; }
        public Func<IUIManager> UiManagerFactory { get; }

        #endregion Properties
    }

    internal class StartAboutCommandHandler : ICommandHandler<StartAboutCommand>
    {
        #region Fields

        /// <summary>
        /// Written by the window's content creator and read by CheckVersion when the asynchronous
        /// check completes; each newly created window replaces it.
        /// </summary>
        private AboutGruntVM _vm;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Reports the version check outcome to the current view model. A CheckVersionException
        /// puts it into the failed state and returns early, so NotifyCheckResult is called only
        /// with a successful result; other exceptions are not caught here.
        /// </summary>
        private async Task CheckVersion(SoftwareManager softwareManager)
        {
            SoftwareService.CheckVersionPackage result;

            try
            {
                result = await softwareManager.CheckVersionAsync();
            }
            catch (CheckVersionException e)
            {
                _vm.SetFailedCheckVersionState(e);

                return;
            }

            _vm.NotifyCheckResult(result);
        }

        #endregion Methods

        #region Implementation of ICommandHandler

        public void Execute(StartAboutCommand command)
        {
            var uiManager = command.UiManagerFactory.Invoke();
            // If the factory yields no UI manager, the command does nothing and no window or check
            // is started.
            if(uiManager == null)
            {
                return;
            }

            uiManager.Execute(new UIWindowOperation("About Grunt",
                    new UIOperationContentCreator(() =>
                    {
                        // Assigned before the check starts so that CheckVersion reports into this
                        // window's view model rather than an earlier one.
                        _vm = new AboutGruntVM(command.Environment, command.LicenseManager, command.SoftwareManager, true);

                        // The check runs without being awaited, so the content is returned at once
                        // and updated when the result arrives.
                        Async.Forget(CheckVersion(command.SoftwareManager));

                        return _vm;
                    }, "AboutGrunt")));
        }

        #endregion Implementation of ICommandHandler
    }

    internal class StartAboutBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory
    {
        #region Implementation of ICommandHandlerBlueprint

        /// <summary>The category of the command.</summary>
        public string Category => "Account";

        /// <summary>
        /// Indicates whether this command should be enabled or not promptly
        /// after construction, that is, without a valid license.
        /// </summary>
        public bool EnabledWithoutLicense => true;

        /// <summary>The icon for the command.</summary>
        public AbstractIcons Icon => AbstractIcons.Info;

        /// <summary>The name of the command.</summary>
        public string Name => "About Grunt";

        /// <summary>Creates the handler from the provided dependencies.</summary>
        public IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session,
            PowerPointAdapter outputAdapter, IDocumentWindow documentWindow)
        {
            if(session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            _ = session.ManagerHub;
            var applicationRoot = outputAdapter.ApplicationRoot;
            // The lambda captures the UI manager passed in, so the command's factory always
            // returns that same instance.
            var command = new StartAboutCommand(() => uiManager, applicationRoot.Environment,
                applicationRoot.LicenseManager, applicationRoot.SoftwareManager);

            return uiManager.StatefulCommandHandlerContainer.Bake(command);
        }

        #endregion Implementation of ICommandHandlerBlueprint
    }
}
