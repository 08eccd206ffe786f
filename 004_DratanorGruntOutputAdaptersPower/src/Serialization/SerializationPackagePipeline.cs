/*
 * Builds the package pairing a document project with its presentation bindings, from the live
 * presentation and optional stored package data. Bindings are built first: one page binding per
 * slide, reused when its SlideId matches stored data, with object bindings dropped once their
 * shape has left the slide. The project is then reconciled against them: pages and objects without
 * a binding are removed, new bindings get empty pages, and pages follow slide order. Environment
 * color scheme groups are merged in, and a stored version is kept, otherwise the current one is
 * used.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Extensions;
using Dratanor.Foundation;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Theming;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
   ////////
   //// The Deserializing pipeline
   //// Merging deserialized data with new instances or updating existing ones.
   ////////
   internal static class SerializationPackagePipeline
   {
      //--------------------------------------------------------------------
      private static PageBinding CreatePageBinding(Maybe<PageBinding> data, ISlide slide)
      {
         // A new slide starts with no object bindings; a stored one keeps its bindings minus those
         // whose shape is gone.
         var pageObjectBindings = CreatePageObjectBindings(data.HasValue ? data.Value.PageObjectBindings : ImmutableArray<PageObjectBinding>.Empty, slide);

         // The stored page key is kept so the binding still matches its document page; a new slide
         // gets a fresh unique key, and SlideId always comes from the live slide.
         return new PageBinding(data.HasValue ? data.Value.PageKey : PageKey.CreateUnique(), slide.Id, pageObjectBindings);
      }

      //--------------------------------------------------------------------
      private static ImmutableArray<PageBinding> CreatePageBindings(ImmutableArray<PageBinding> input, IPresentation presentation)
      {
         var b = ImmutableArray.CreateBuilder<PageBinding>();
         // Iterating slides, not stored bindings, gives one binding per slide in slide order;
         // bindings of deleted slides are dropped.
         foreach (var slide in presentation.Slides)
         {
            var data = GetExisting(input, slide);
            var target = CreatePageBinding(data, slide);
            b.Add(target);
         }

         return b.ToImmutable();
      }

      //--------------------------------------------------------------------
      private static ImmutableArray<PageObjectBinding> CreatePageObjectBindings(ImmutableArray<PageObjectBinding> input, ISlide slide)
      {
         // Walks backwards so RemoveAt on the immutable copy does not shift indexes still to be
         // visited; for example, if the bindings at 1 and 3 have lost their shapes, index 3 is
         // removed first, then 1.
         var output = input;
         for (int i = output.Length-1; i >= 0; i--)
         {
            var binding = output[i];
            var shape = slide.Shapes.FirstOrDefault(s => s.Id == binding.ShapeId);
            if (shape == null)
               output = output.RemoveAt(i);
         }

         return output;
      }

      //--------------------------------------------------------------------
      private static Page CreatePage(PageBinding binding, PageSettings pageSettings)
      {
         var pageLayout = new Dratanor.Oak.Core.DocumentModel.Templating.PageLayout(Dratanor.Oak.Core.DocumentModel.Templating.PageLayoutKey.CreateUnique(), ImmutableArray<Dratanor.Oak.Core.DocumentModel.Templating.PageSlot>.Empty);
         return new Page(binding.PageKey, ImmutableArray<Dratanor.Oak.Core.DocumentModel.IPageObject>.Empty, pageSettings, pageLayout);
      }

      //--------------------------------------------------------------------
      private static ProjectBinding CreateProjectBinding(Maybe<ProjectBinding> data, IPresentation presentation)
      {
         var pageBindings = CreatePageBindings(data.HasValue ? data.Value.PageBindings : ImmutableArray<PageBinding>.Empty, presentation);
         // As with pages, a stored project key is reused and otherwise a unique one is created.
         return new ProjectBinding(data.HasValue ? data.Value.ProjectKey : ProjectKey.CreateUnique(), pageBindings);
      }

      //--------------------------------------------------------------------
      private static Project CreateProject(Maybe<Project> data, ProjectBinding projectBinding, IPresentation presentation, IColorEnvironment colorEnvironment)
      {
         // Slide width and height become the page settings of a newly built project only; a stored
         // project keeps its own DefaultPageSettings.
         var defaultPageSettings = new PageSettings(presentation.CorePresentation.PageSetup.SlideWidth,
                                                    presentation.CorePresentation.PageSetup.SlideHeight);
         var project = data.HasValue ? data.Value : new Project(projectBinding.ProjectKey,
                                                                new Document(ImmutableArray<Page>.Empty),
                                                                ImmutableArray<Dratanor.Data.DataServices.IDataService>.Empty,
                                                                ImmutableArray<ColorSchemeGroup>.Empty,
                                                                ImmutableArray<Dratanor.Oak.Core.Modification.IModifier>.Empty,
                                                                defaultPageSettings);
         var mergedColorSchemes = MergeColorScheme(project, colorEnvironment);
         // Color schemes are merged first, then pages are reconciled against the page bindings
         // built from the slides.
         return UpdatePages(project.WithColorSchemes(mergedColorSchemes), projectBinding.PageBindings, presentation.SlideMasters);
      }

      //--------------------------------------------------------------------
      private static SerializationPackage CreateSerializationPackage(Maybe<SerializationPackage> data, IPresentation presentation, IColorEnvironment colorEnvironment, IEnvironment environment)
      {
         // The binding is built before the project because the project's pages are reconciled
         // against it.
         var projectBinding = CreateProjectBinding(data.HasValue ? new Maybe<ProjectBinding>(data.Value.ProjectBinding) : Maybe<ProjectBinding>.Empty, presentation);
         var project = CreateProject(data.HasValue ? new Maybe<Project>(data.Value.Project) : Maybe<Project>.Empty, projectBinding, presentation, colorEnvironment);
         // Stored data keeps its recorded version; only a package built without data takes the
         // environment's current version.
         var version = data.HasValue ? data.Value.Version : environment.GetCurrentVersion();

         return new SerializationPackage(project, projectBinding, version);
      }

      //--------------------------------------------------------------------
      private static Maybe<PageBinding> GetExisting(ImmutableArray<PageBinding> input, ISlide slide)
      {
         // The first stored binding with the slide's id is taken; later duplicates are ignored.
         return ((System.Collections.Generic.IEnumerable<PageBinding>)input).MaybeFirst(l => l.SlideId == slide.Id);
      }

      //--------------------------------------------------------------------
      private static int IndexOf(ImmutableArray<PageBinding> input, Page search)
      {
         // Linear search by key returning the first index, or -1; callers treat -1 as no binding
         // and drop the page.
         for (int i = 0; i < input.Length; i++)
         {
            if (input[i].PageKey == search.Key)
               return i;
         }

         return -1;
      }

      //--------------------------------------------------------------------
      private static int IndexOf(ImmutableArray<PageObjectBinding> input, IPageObject search)
      {
         for (int i = 0; i < input.Length; i++)
         {
            if (input[i].PageObjectKey == search.Key)
               return i;
         }

         return -1;
      }

      //--------------------------------------------------------------------
      private static int IndexOf(ImmutableArray<Dratanor.Oak.Core.DocumentModel.Templating.PageSlot> input, Dratanor.Library.Geometry.Rectangle search)
      {
         // Matches a slot by approximate bounds through IsCloseTo rather than exact equality,
         // returning the first close slot or -1.
         for (int i = 0; i < input.Length; i++)
         {
            if (input[i].Bounds.IsCloseTo(search))
               return i;
         }
         return -1;
      }

      //--------------------------------------------------------------------
      private static ImmutableArray<ColorSchemeGroup> MergeColorScheme(Project project, IColorEnvironment colorEnvironment)
      {
         // Adds candidate to a group unless a data-equal scheme is already there, which includes
         // environment schemes added earlier in the same group.
         void MergeScheme(IColorScheme candidate, ImmutableArray<IColorScheme>.Builder builder)
         {
            foreach (var existingScheme in builder)
            {
               if (existingScheme.IsDataEqual(candidate))
                  return;
            }
            builder.Add(candidate);
         }

         var builders = new System.Collections.Generic.Dictionary<string, ImmutableArray<IColorScheme>.Builder>();

         ImmutableArray<IColorScheme>.Builder GetBuilderForGroup(System.Collections.Generic.Dictionary<string, ImmutableArray<IColorScheme>.Builder> source,
                                                                 string groupName)
         {
            // One builder per group name, created on first use, so groups with the same name from
            // the project and the environment end up merged.
            if (source.TryGetValue(groupName, out var builder) == false)
            {
               builder = ImmutableArray.CreateBuilder<IColorScheme>();
               builders.Add(groupName, builder);
            }
            return builder;
         }

         foreach (var group in project.ColorSchemes)
         {
            var builderForGroup = GetBuilderForGroup(builders, group.Name);
            // Project schemes are copied as they are, without the data-equality check, and come
            // before environment schemes in each group.
            builderForGroup.AddRange(group.ColorSchemes);
         }

         foreach (var group in colorEnvironment.ColorSchemeGroups)
         {
            var builderForGroup = GetBuilderForGroup(builders, group.Name);
            foreach (var colorScheme in group.ColorSchemes)
               MergeScheme(colorScheme, builderForGroup);
         }

         var b = ImmutableArray.CreateBuilder<ColorSchemeGroup>(builders.Count);
         foreach (var kvp in builders)
         {
            var colorSchemeGroup = new ColorSchemeGroup(kvp.Key, kvp.Value.ToImmutable());
            b.Add(colorSchemeGroup);
         }

         return b.ToImmutableArray();
      }

      //--------------------------------------------------------------------
      private static Page UpdatePageObjects(Page page, ImmutableArray<PageObjectBinding> initialPageObjectBindings)
      {
         var pageObjectBindings = initialPageObjectBindings;
         // Indexes are pushed in ascending order and a Stack yields them in reverse, so removal
         // runs from the highest index down and earlier positions stay valid; for indexes 0 and 2,
         // index 2 goes first.
         var indexesToRemove = new System.Collections.Generic.Stack<int>();
         var pageObjects = page.Objects;
         for (int i = 0; i < page.Objects.Length; i++)
         {
            var pageObject = page.Objects[i];
            // Objects are matched by key against the binding list; an object with no binding is
            // marked for removal.
            int index = IndexOf(pageObjectBindings, pageObject);
            if (index == -1)
            {
               indexesToRemove.Push(i);
            }
            else
            {
               var pageObjectBinding = pageObjectBindings[index];
               // A matched binding is taken out of the list, so a second object with the same key
               // finds no binding and is removed.
               pageObjectBindings = pageObjectBindings.RemoveAt(index);
            }
         }

         foreach (var i in indexesToRemove)
            pageObjects = pageObjects.RemoveAt(i);

         return page.WithObjects(pageObjects);
      }

      //--------------------------------------------------------------------
      private static Page UpdatePage(Page page, PageBinding binding, PageSettings defaultPageSettings)
      {
         // Every kept page is reset to the project's default settings before its objects are
         // reconciled.
         page = page.WithSettings(defaultPageSettings);
         page = UpdatePageObjects(page, binding.PageObjectBindings);
         return page;
      }

      //--------------------------------------------------------------------
      private static Project UpdatePages(Project project, ImmutableArray<PageBinding> initialPageBindings, ISlideMasterCollection slideMasterCollection)
      {

         var pageBindings = initialPageBindings;
         var indexesToRemove = new System.Collections.Generic.Stack<int>();
         var pages = project.Document.Pages;
         for (int i = 0; i < project.Document.Pages.Length; i++)
         {
            var page = project.Document.Pages[i];
            // Pages are matched to bindings by page key; matched bindings are consumed, so any
            // that remain afterwards belong to slides without a page.
            int index = IndexOf(pageBindings, page);
            if (index == -1)
            {
               indexesToRemove.Push(i);
            }
            else
            {
               var pageBinding = pageBindings[index];
               // Replace keeps the array length, so the indexes pushed for removal still point at
               // the same pages.
               pages = pages.Replace(page, UpdatePage(page, pageBinding, project.DefaultPageSettings));
               pageBindings = pageBindings.RemoveAt(index);
            }
         }

         foreach (var i in indexesToRemove)
            pages = pages.RemoveAt(i);

         // Each binding with no matching page, such as one for a new slide, gets a new empty page
         // with the binding's key.
         foreach (var pageBinding in pageBindings)
         {
            var page = CreatePage(pageBinding, project.DefaultPageSettings);
            pages = pages.Add(page);
         }

         //need to set pages in the same order as pageBindings
         var orderedPages = ImmutableArray.CreateBuilder<Page>();
         // Example: pages A, B, C and bindings for C, D, A give B removed, A and C updated, D
         // added, and final order C, D, A, following the slides. A page leaves the pool once
         // placed, so a duplicate key is not placed twice.
         foreach (var pageBinding in initialPageBindings)
         {
            foreach (var page in pages)
            {
               if (page.Key == pageBinding.PageKey)
               {
                  orderedPages.Add(page);
                  pages = pages.Remove(page);
                  break;
               }
            }
         }

         
         return project.WithDocument(project.Document.WithPages(orderedPages.ToImmutable()));
      }

      //--------------------------------------------------------------------------------
      internal static SerializationPackage ParsePresentation(IPresentation presentation, Maybe<SerializationPackage> data, IColorEnvironment colorEnvironment, IEnvironment environment)
      {
         // Data may be empty, as for a presentation without a stored package; then every key is
         // created fresh and the project gets one empty page per slide.
         if (presentation == null)
            throw new ArgumentNullException(nameof(presentation));

         if (colorEnvironment == null)
            throw new ArgumentNullException(nameof(colorEnvironment));

         if (environment == null)
            throw new ArgumentNullException(nameof(environment));

         return CreateSerializationPackage(data, presentation, colorEnvironment, environment);
      }
   }
}
