/*
 * Serializable record tying a document page key to a slide id and to the bindings of that slide's
 * page objects.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
   public sealed class PageBinding : IBindingNode
   {
      #region Serializer
      /// <summary>
      /// Members are stored under fixed ordinal indexes 0 to 2; index 3 is registered as obsolete
      /// instead of being assigned to a member.
      /// </summary>
      public sealed class Serializer : CompositeSerializer<PageBinding>
      {
         protected override void Configure()
         {
            this.SkipConstructor = true;
            this.RegisterMember<PageKey>(0, nameof(PageBinding.PageKey));
            this.RegisterMember<int>(1, nameof(PageBinding.SlideId));
            this.RegisterMember<ImmutableArray<PageObjectBinding>>(2, nameof(PageBinding.PageObjectBindings));
            this.RegisterObsolete(3);
         }
      }
      #endregion

      //--------------------------------------------------------------------
      public PageBinding(PageKey pageKey, int slideId, ImmutableArray<PageObjectBinding> pageObjectBindings)
      {
         // A default ImmutableArray has no backing array and throws on Length or enumeration, so
         // it is refused here; an empty array is accepted.
         if (pageObjectBindings.IsDefault)
            throw new System.ArgumentException("Cannot use the default array", nameof(pageObjectBindings));

         this.PageKey = pageKey;
         this.SlideId = slideId;
         this.PageObjectBindings = pageObjectBindings;
      }

      //--------------------------------------------------------------------
      internal PageKey PageKey { get; }

      //--------------------------------------------------------------------
      internal ImmutableArray<PageObjectBinding> PageObjectBindings { get; }

      //--------------------------------------------------------------------
      internal int SlideId { get; }
   }
}
