/*
 * Holds the layout handler for one page, built from the page result it was created with and handed
 * each later page result.
 */
namespace Dratanor.Oak.Core
{
   using System;
   using Dratanor.Oak.Core.DocumentModel.Templating;
   using Dratanor.Oak.Core.Processes;

   public sealed class PageUtilityHub
   {
      public PageUtilityHub(Session session, PageResult pageResult)
      {
         // Both arguments are checked before the layout handler is built, so a null argument
         // throws before any handler exists.
         if (session == null) throw new ArgumentNullException(nameof(session));
         if (pageResult == null) throw new ArgumentNullException(nameof(pageResult));

         LayoutHandler = new PageLayoutHandler(pageResult.Page);
      }

      public PageLayoutHandler LayoutHandler { get; }

      internal void HandleProjectChanged(ProjectResult projectResult, PageResult pageResult)
      {
         LayoutHandler.HandlePageChanged(pageResult);
      }
   }
}
