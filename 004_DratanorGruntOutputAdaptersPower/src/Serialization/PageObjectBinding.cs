/*
 * Serializable record linking one page object key to the slide id and shape id of the shape that
 * represents it.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
   public sealed class PageObjectBinding : IBindingNode
   {
      #region Serializer
      /// <summary>
      /// Members are written under ordinal indexes 0, 1 and 2 in key, slide id, shape id order.
      /// </summary>
      public sealed class Serializer : CompositeSerializer<PageObjectBinding>
      {
         protected override void Configure()
         {
            this.SkipConstructor = true;
            this.RegisterMember<PageObjectKey>(0, nameof(PageObjectBinding.PageObjectKey));
            this.RegisterMember<int>(1, nameof(PageObjectBinding.SlideId));
            this.RegisterMember<int>(2, nameof(PageObjectBinding.ShapeId));
         }
      }
      #endregion Serializer

      //--------------------------------------------------------------------
      public PageObjectBinding(PageObjectKey pageObjectKey, int slideId, int shapeId)
      {
         // No validation is done; ids are stored as given, and the pipeline later compares ShapeId
         // with the shapes on the slide.
         this.PageObjectKey = pageObjectKey;
         this.SlideId = slideId;
         this.ShapeId = shapeId;
      }

      //--------------------------------------------------------------------
      internal PageObjectKey PageObjectKey { get; }

      //--------------------------------------------------------------------
      internal int ShapeId { get; }

      //--------------------------------------------------------------------
      internal int SlideId { get; }
   }
}
