/*
 * Offers the "Connections" ribbon entry, whose icon, screentip and handler all depend on whether
 * the injected state manager reports the Pro license capability. Each member asks the manager
 * again instead of caching the answer.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class ShowDataConnectionsBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider
    {
        /// <summary>
        /// This field is guaranteed non-null once the constructor has run, because a null argument
        /// throws.
        /// </summary>
        private readonly IApplicationStateManager _applicationStateManager;

        public ShowDataConnectionsBlueprint(IApplicationStateManager applicationStateManager)
        {
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
        }

        /// <summary>
        /// Without Pro, the ribbon shows the locked icon variant.
        /// </summary>
        public AbstractIcons Icon => !_applicationStateManager.HasLicenseCapability(LicenseCapability.Pro) ? AbstractIcons.DataConnectionProLock : AbstractIcons.DataConnection;

        public string Name => "Connections";

        public string Screentip => !_applicationStateManager.HasLicenseCapability(LicenseCapability.Pro) ? "Manage connections with Pro license" : "Manage connections";

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // With Pro, the handler is built from the dialog command. Without Pro, it is built
            // from the command that tells the user a Pro license is needed.
            if (_applicationStateManager.HasLicenseCapability(LicenseCapability.Pro))
                return args.Commands.Bake(new ShowDataConnectionsDialogCommand());

            return args.Commands.Bake(new ShowDataConnectionsNeedProLicensCommand());
        }
    }
}
