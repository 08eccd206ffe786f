namespace Dratanor.Oak.Core
{
   using System;
   using Dratanor.Library.Serializable.Storage;
   using Dratanor.Library.Threading;
   using Dratanor.Oak.Core.DocumentManagers;
   using Dratanor.Oak.Core.Processes;

   /// <summary>
   /// A utility hub. Used by clients to get data services and page utilities pr. document.
   /// </summary>
   public sealed class DocumentUtilityHub : IResultHandler<ProjectResult>, IDisposable
   {
      private readonly DataServiceFileWatcherManager _dataServiceFileWatcherManager;
      private readonly DataServiceManager _dataServiceManager;
      private readonly PageUtilityHubCollection _pageUtilities;
      private readonly Session _session;

      /// <summary>
      /// Throws ArgumentNullException for a null session or file service; the other arguments are
      /// passed on unchecked.
      /// </summary>
      internal DocumentUtilityHub(Session session, DocumentResult documentResult, IFunctionalTaskRunner taskRunner, IDataImporterManager dataImporterManager, IFileService fileService, Configuration.IConfiguration configuration, IO.IClipboardService clipboardService)
      {
         _session = session ?? throw new ArgumentNullException(nameof(session));
         FileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
         DataImporterManager = dataImporterManager;
         ClipboardService = clipboardService;

         _dataServiceManager = new DataServiceManager(_session.Pipeline, dataImporterManager, configuration);
         _pageUtilities = new PageUtilityHubCollection(_session, documentResult, _dataServiceManager, taskRunner);

         // The watcher is built last because it takes the data service manager and the file
         // service, both already set above.
         _dataServiceFileWatcherManager = new DataServiceFileWatcherManager(_dataServiceManager, FileService, configuration);
      }

      /// <summary>
      /// Reads what the clipboard holds, for the paste of the session's windows.
      /// </summary>
      public IO.IClipboardService ClipboardService { get; }

      public IDataImporterManager DataImporterManager { get; }

      public DataServiceManager DataServiceManager => _dataServiceManager;
      public IFileService FileService { get; }

      public PageUtilityHubCollection PageUtilities => _pageUtilities;

      public Session Session => _session;

      /// <summary>
      /// The data service manager follows the session's pipeline itself; the page hubs are updated
      /// here.
      /// </summary>
      void IResultHandler<ProjectResult>.Handle(ProjectResult result)
      {
         _pageUtilities.HandleProjectChanged(result);
      }

      /// <summary>
      /// Only the file watcher is disposed; the data service manager and page hubs are left as they
      /// are.
      /// </summary>
      public void Dispose()
      {
         _dataServiceFileWatcherManager.Dispose();
      }
   }
}
