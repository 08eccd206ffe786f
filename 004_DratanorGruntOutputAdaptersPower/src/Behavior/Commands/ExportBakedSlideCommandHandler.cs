/*
 * Exports the active slide as a standalone .pptx in which the generated content is drawn directly
 * onto the slide. Execute asks for a target path, saves a temporary copy of the active
 * presentation and passes it to BakeFile with the active slide's index. BakeFile finds the session
 * bound to the reopened copy and records each bound shape's z-order. It then pushes an object-free
 * project into that session, deletes every other slide and draws the last pipeline results onto
 * the remaining slide before saving. Execute then moves the temp file to the chosen path and opens
 * it read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Dratanor.Elements.Results;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Logging;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.PowerPoint.Augmentation;
using Microsoft.Win32;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    internal class ExportBakedSlideCommandHandler : ICommandHandler<ExportBakedSlideCommand>
    {
        /// <summary>
        /// Opening the file must make the adapter bind a session to it; otherwise this throws,
        /// because there would be no pipeline result to draw.
        /// </summary>
        private void BakeFile(PowerPointAdapter outputAdapter, IPresentationCollection presentationCollection, string fileName, int index)
        {
            IPresentation presentation = presentationCollection.Open(fileName, openReadOnly: false);
            if (!TryGetSessionBinder(outputAdapter, presentation, out var sessionBinder))
            {
                throw new InvalidOperationException("Failed to get session binder for the presentation in the baking oven");
            }

            // Taken before the Push below, so it still refers to the result that contains the page
            // objects.
            var projectResult = sessionBinder.Session.Pipeline.LastResult;
            // Maps each page object key to its shape's z-order position, recorded before the
            // purge; Add throws if the same key appears twice.
            var pageObjectsZOrder = new Dictionary<Oak.Core.DocumentModel.PageObjectKey, int>();
            foreach (var binder in sessionBinder.ProjectBinder.PageBinders)
            {
                foreach (var pageObjectBinder in binder.PageObjectBinders)
                {
                    pageObjectsZOrder.Add(pageObjectBinder.PageObject.Key, pageObjectBinder.Shape.ZOrderPosition);
                }
            }

            // Pushes a copy of the project whose pages all have empty object lists, so the session
            // holds no page objects for this presentation any more.
            sessionBinder.Session.Pipeline.Push(PurgeProject(projectResult.Project));
            // The index is zero-based and is applied to the copy, whose slide order matches the
            // presentation it was saved from.
            ISlide slide = presentation.Slides.ElementAt(index);
            TrimPresentation(presentation, slide);

            // Single throws unless exactly one page binder is bound to the kept slide.
            var pageBinder = sessionBinder.ProjectBinder.PageBinders.Single(x => x.Slide == slide);
            using (var service = new PathGeometryFileService())
            {
                var graphics = new PowerPointGraphics(pageBinder.Slide, service);
                // Only non-null child results whose element is a page object are drawn, and the
                // service is disposed once all of them are rendered.
                foreach (var element in projectResult.Document.Pages[pageBinder.Page.Key].RenderResult.ChildResults.Where(x => x != null && x.Element is PageObjectElement))
                {
                    try
                    {
                        // A key missing from the z-order map throws here; like a render failure,
                        // it is logged and only that element is skipped.
                        var index2 = pageObjectsZOrder[((PageObjectElement)element.Element).PageObjectKey];
                        graphics.Render(element, index2);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex);
                    }
                }
            }

            // The copy is saved and closed so that Execute can move the file afterwards.
            presentation.Save();
            presentation.Close();
        }

        /// <summary>
        /// Compares each slide in order with the active slide by reference, returns the first
        /// zero-based match and throws if none matches.
        /// </summary>
        private int GetIndexOfActiveSlide(IDocumentWindow documentWindow)
        {
            var activeSlide = documentWindow.ActiveSlide;
            var slideCollection = documentWindow.Presentation.Slides;
            for (int i = slideCollection.Count, j = 0; j < i; j++)
            {
                if (slideCollection.ElementAt(j) == activeSlide)
                {
                    return j;
                }
            }
            throw new InvalidOperationException("Could not find active slide");
        }

        /// <summary>
        /// Returns the same project except that every page has an empty object list; page count and
        /// page order are kept.
        /// </summary>
        private Oak.Core.DocumentModel.Project PurgeProject(Oak.Core.DocumentModel.Project project)
        {
            var pageBuilder = System.Collections.Immutable.ImmutableArray.CreateBuilder<Oak.Core.DocumentModel.Page>(project.Document.Pages.Length);
            foreach (var page in project.Document.Pages)
            {
                pageBuilder.Add(page.WithObjects(System.Collections.Immutable.ImmutableArray<Oak.Core.DocumentModel.IPageObject>.Empty));
            }
            return project.WithDocument(project.Document.WithPages(pageBuilder.ToImmutable()));
        }

        /// <summary>
        /// Deletes every slide except the one to keep, comparing them by reference.
        /// </summary>
        private void TrimPresentation(IPresentation presentation, ISlide toKeep)
        {
            foreach (var slide in presentation.Slides)
            {
                if (slide != toKeep)
                {
                    slide.Delete();
                }
            }
        }

        /// <summary>
        /// Suggests oldName plus "_exported", so Deck becomes Deck_exported.pptx; returns false
        /// with a null name when the dialog is cancelled.
        /// </summary>
        private bool TryGetNewFileName(string oldName, out string newName)
        {
            var sfd = new SaveFileDialog
            {
                FileName = oldName + "_exported",
                DefaultExt = ".pptx",
                Filter = "PowerPoint presentations (.pptx)|*.pptx"
            };
            if (sfd.ShowDialog() == true)
            {
                newName = sfd.FileName;
                return true;
            }
            newName = null;
            return false;
        }

        /// <summary>
        /// Takes the first session whose project binder is bound to this presentation object and
        /// returns false when there is none.
        /// </summary>
        private static bool TryGetSessionBinder(PowerPointAdapter adapter, IPresentation presentation, out Dratanor.Grunt.OutputAdapters.PowerPoint.Binders.SessionBinder sessionBinder)
        {
            sessionBinder = adapter.SessionBinderManager.Sessions.FirstOrDefault(x => x.ProjectBinder.Presentation == presentation);
            return sessionBinder != null;
        }

        public void Execute(ExportBakedSlideCommand command)
        {
            IApplication application = command.OutputAdapter.Application;
            IPresentation activePresentation = application.ActiveWindow.DocumentWindow.Presentation;
            IPresentationCollection presentationCollection = application.Presentations;
            string name = Path.GetFileNameWithoutExtension(activePresentation.FullName);
            // A cancelled dialog ends the command before any file is written.
            if (!TryGetNewFileName(name, out var newName))
            {
                return;
            }
            string tempFile = Path.Combine(Path.GetTempPath(), $"grunt-export-{Guid.NewGuid()}.pptx");
            activePresentation.SaveCopyAs(tempFile);
            // Read after SaveCopyAs and before baking; the same index then selects the slide in
            // the copy.
            int indexOfActiveSlide = GetIndexOfActiveSlide(application.ActiveWindow.DocumentWindow);
            BakeFile(command.OutputAdapter, presentationCollection, tempFile, indexOfActiveSlide);

            try
            {
                // An existing target file is removed first because File.Move does not overwrite.
                if (File.Exists(newName))
                {
                    File.Delete(newName);
                }
                File.Move(tempFile, newName);
            }
            catch (IOException)
            {
                // An IOException from the delete or the move becomes a user-facing error that
                // names the target path.
                throw new UserViewableException(Guid.Parse("{62582D1C-14F7-4A7A-BF2D-8CCBAB6217B1}"), "Failed to save the file " + newName, "Failed to save file", false);
            }

            // The exported file is opened read-only so the user can inspect it.
            presentationCollection.Open(newName, openReadOnly: true);
        }
    }
}
