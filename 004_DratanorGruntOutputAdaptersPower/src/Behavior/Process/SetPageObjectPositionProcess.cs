/*
 * Project visitor step that gives one page object, matched by key, a new position definition.
 * Every other page object passes through the visit unchanged.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Process
{
   public class SetPageObjectPositionProcess : ProjectVisitorProcess
   {
      private readonly PageObjectKey _pageObjectKey;
      private readonly IPositionDefinition _position;

      public SetPageObjectPositionProcess(PageObjectKey pageObjectKey, IPositionDefinition position)
      {
         _pageObjectKey = pageObjectKey;
         _position = position;
      }

      protected override IPageObject VisitPageObject(IPageObject pageObject)
      {
         if (pageObject.Key != _pageObjectKey)
            return pageObject;

         // The new position takes effect only through the object WithPosition returns, which
         // replaces the visited one.
         pageObject = pageObject.WithPosition(_position);

         return pageObject;
      }
   }
}
