/*
 * Maps stored identifiers back to live objects of one presentation: slides by numeric Id, shapes
 * by slide Id plus shape Id, and slide masters and custom layouts by persistent Guid. Every lookup
 * scans the collections with LINQ First, so an identifier with no match throws
 * InvalidOperationException rather than returning null.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Linq;
using IShape = Dratanor.PowerPoint.IShape;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
   //--------------------------------------------------------------------------------------------
   /// <summary>
   /// Implementation of IProxyResolver that uses live objects of the presentation.
   /// </summary>
   internal sealed class PowerPointProxyResolver : IProxyResolver
   {
      /// <summary>
      /// The only state; every resolve call reads the presentation's current collections, so
      /// results follow later edits to it.
      /// </summary>
      private readonly IPresentation _presentation;

      //--------------------------------------------------------------------
      /// <summary>
      /// Constructs a new PowerPointProxyResolver using the given <see cref="IPresentation"/>
      /// </summary>
      /// <param name="presentation">the presentation to get live objects from</param>
      /// <exception cref="ArgumentNullException">presentation is <b>null</b>.</exception>
      public PowerPointProxyResolver(IPresentation presentation)
      {
         _presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
      }

      //--------------------------------------------------------------------
      private IShape ResolveAutoShape(ISlide slide, int shapeId)
      {
         // Only shapes of the aliased Dratanor.PowerPoint.IShape type are considered; with
         // duplicate ids the first in slide order wins.
         return slide.Shapes.OfType<IShape>().First(s => s.Id == shapeId);
      }

      //--------------------------------------------------------------------
      public ICustomLayout ResolveCustomLayout(Guid customLayoutId)
      {
         // Custom layouts of all slide masters are flattened into one sequence, so the Guid is
         // searched across every master in master order.
         return _presentation.SlideMasters.SelectMany(sm => sm.CustomLayouts)
                                          .First(cl => cl.PersistentId == customLayoutId);
      }

      //--------------------------------------------------------------------
      public IPresentation ResolvePresentation()
      {
         return _presentation;
      }

      //--------------------------------------------------------------------
      public IShape ResolveShape(int slideId, int shapeId)
      {
         // The slide is resolved first; a missing slide throws before any shape is searched.
         var slide = ResolveSlide(slideId);
         return ResolveAutoShape(slide, shapeId);
      }

      //--------------------------------------------------------------------
      public ISlideMaster ResolveSlideMaster(Guid slideMasterId)
      {
         return _presentation.SlideMasters.First(sm => sm.PersistentId == slideMasterId);
      }

      //--------------------------------------------------------------------
      public ISlide ResolveSlide(int slideId)
      {
         return _presentation.Slides.First(s => s.Id == slideId);
      }
   }
}
