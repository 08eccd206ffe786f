/*
 * Links PowerPoint shapes to page objects through a shape tag that holds the page object's
 * serialized key. Creating a shape first looks on the slide for a shape whose tag has that value,
 * so repeated calls for one page object return the same shape; only when none matches is a hidden
 * placeholder added and tagged.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
   internal sealed class PageObjectShapeUtilities : IShapeUtilities
   {

      //--------------------------------------------------------------------
      public IShape CreateShapeForPageObject(ISlide slide, IPageObject pageObject)
      {
         if (slide == null)
            throw new ArgumentNullException(nameof(slide));
         if (pageObject == null)
            throw new ArgumentNullException(nameof(pageObject));

         // Called before the tag scan below, which walks the slide's shapes in order and returns
         // the first match.
         slide.SynchronizeShapes();
         string hash = pageObject.Key.ToSerializedString();
         foreach (var shape in slide.Shapes.OfType<IShape>())
         {
            if (shape.Tags.GetValueByName(PAGEOBJECTHASH_STORAGEKEY) == hash)
               return shape;
         }

         // The placeholder is a 1 by 1 rectangle at the slide origin, hidden and cleared.
         var autoShape = new Rectangle();
         var newShape = slide.Shapes.AddShape(autoShape, 0f, 0f, 1f, 1f);
         newShape.Visible = false;
         newShape.Clear();
         newShape.Tags.Add(PAGEOBJECTHASH_STORAGEKEY, pageObject.Key.ToSerializedString());

         return newShape;
      }

      //--------------------------------------------------------------------
      public void UpdateShapeForPageObject(IShape shape, IPageObject pageObject)
      {
         if (shape == null)
            throw new ArgumentNullException(nameof(shape));
         if (pageObject == null)
            throw new ArgumentNullException(nameof(pageObject));

         shape.Tags.Add(PAGEOBJECTHASH_STORAGEKEY, pageObject.Key.ToSerializedString());
      }

      public const string PAGEOBJECTHASH_STORAGEKEY = "GRUNT-PAGEOBJECT";
   }
}
