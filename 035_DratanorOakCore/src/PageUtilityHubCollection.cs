/*
 * Keeps one PageUtilityHub per page of a document, keyed by page key, and keeps that set in step
 * as project results arrive. The constructor fills the map from the initial document result, and
 * HandleProjectChanged later rebuilds it. The rebuild reuses hubs for pages still present, creates
 * hubs for new pages and drops those whose pages are gone. The map is replaced whole, so a lookup
 * or enumeration always sees one complete immutable snapshot.
 */
namespace Dratanor.Oak.Core
{
   using System;
   using System.Collections.Generic;
   using System.Collections.Immutable;
   using Dratanor.Library.Threading;
   using Dratanor.Oak.Core.DocumentManagers;
   using Dratanor.Oak.Core.DocumentModel;
   using Dratanor.Oak.Core.Modification;
   using Dratanor.Oak.Core.Processes;

   public sealed class PageUtilityHubCollection
   {
      private readonly DataServiceManager _dataServiceManager;
      private readonly IModifierUtilities _modifierUtilities;
      private readonly Session _session;
      private readonly IFunctionalTaskRunner _taskRunner;
      /// <summary>
      /// Document result the current map was built from, compared with each new one so unchanged
      /// documents are skipped.
      /// </summary>
      private DocumentResult _lastDocumentResult;
      private ImmutableDictionary<PageKey, PageUtilityHub> _utilities;

      public PageUtilityHubCollection(Session session, DocumentResult documentResult, DataServiceManager dataServiceManager, IFunctionalTaskRunner taskRunner)
      {
         _session = session ?? throw new ArgumentNullException(nameof(session));
         _dataServiceManager = dataServiceManager ?? throw new ArgumentNullException(nameof(dataServiceManager));
         _taskRunner = taskRunner ?? throw new ArgumentNullException(nameof(taskRunner));

         _utilities = ImmutableDictionary<PageKey, PageUtilityHub>.Empty;
         _lastDocumentResult = documentResult;

         ParseInitialData(documentResult);
      }

      private PageUtilityHub CreateUtilityHub(PageResult pageResult)
      {
         return new PageUtilityHub(_session, pageResult);
      }

      private void ParseInitialData(DocumentResult documentResult)
      {
         var hubsBuilder = ImmutableDictionary.CreateBuilder<PageKey, PageUtilityHub>();

         foreach (var pageResult in documentResult.Pages)
         {
            var hub = CreateUtilityHub(pageResult);
            // The builder's Add throws if two pages share a key.
            hubsBuilder.Add(pageResult.Page.Key, hub);
         }

         _utilities = hubsBuilder.ToImmutable();
      }

      public IEnumerator<PageUtilityHub> GetEnumerator()
      {
         return _utilities.Values.GetEnumerator();
      }

      public PageUtilityHub GetUtilityHub(Page page)
      {
         // Throws KeyNotFoundException for a page whose key is not in the current map.
         return _utilities[page.Key];
      }

      internal void HandleProjectChanged(ProjectResult projectResult)
      {
         var result = projectResult.Document;

         // A data-equal document result leaves both the hubs and the stored last result untouched.
         if (result.IsDataEqual(_lastDocumentResult)) return;

         var hubsBuilder = ImmutableDictionary.CreateBuilder<PageKey, PageUtilityHub>();

         foreach (var pageResult in result.Pages)
         {
            // A reused hub keeps its layout handler and is handed the new page result. For
            // example, pages A and B before and B and C after keep B's hub, create one for C and
            // drop A's.
            if (_utilities.TryGetValue(pageResult.Page.Key, out var existingUtility))
            {
               existingUtility.HandleProjectChanged(projectResult, pageResult);
               hubsBuilder.Add(pageResult.Page.Key, existingUtility);
            }
            else
            {
               var hub = CreateUtilityHub(pageResult);
               hubsBuilder.Add(pageResult.Page.Key, hub);
            }
         }

         var utilities = hubsBuilder.ToImmutable();

         // Both fields change only after the whole map is built, so an exception from a hub leaves
         // the old state in place.
         _lastDocumentResult = result;
         _utilities = utilities;
      }
   }
}
