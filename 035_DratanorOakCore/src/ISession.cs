namespace Dratanor.Oak.Core
{
    using Dratanor.History;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DataServiceManagement;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Resources;
    using System;

    /// <summary>
    /// One open project with its services, history and windows; disposing it ends the session.
    /// </summary>
    public interface ISession : IDisposable
    {
        IDataRequestService DataRequestService { get; }

        IDataServiceRepository DataServiceRepository { get; }

        IExternalReferenceResolverFactory ExternalReferenceResolverFactory { get; }

        ISessionFontRepository Fonts { get; }

        IGlobalUIManager GlobalUIManager { get; }

        /// <summary>
        /// Undo and redo stack for changes made in this session.
        /// </summary>
        HistoryStack History { get; }

        /// <summary>
        /// Runs history commands against this session and its history.
        /// </summary>
        IHistoryCommandProcessor HistoryCommandProcessor { get; }

        /// <summary>
        /// The global UI manager and the session's windows.
        /// </summary>
        DocumentInteractionHub Interaction { get; }

        /// <summary>
        /// The session's data service manager, importers and page utilities.
        /// </summary>
        DocumentUtilityHub ManagerHub { get; }

        IProjectPipeline Pipeline { get; }

        Project Project { get; }

        IResultInspector ResultInspector { get; }

        /// <summary>
        /// All windows showing this session.
        /// </summary>
        IWindowCollection Windows { get; }
    }
}
