/*
 * Exports the active presentation as a baked copy, with rendered page objects painted straight
 * onto its slides. Execute asks for a target path, saves a copy of the active presentation to a
 * temp file and hands it to BakeFile. BakeFile opens the copy and finds the session binder the
 * adapter bound to it. It records each bound shape's z-order and pushes a project whose pages have
 * no objects. It then paints the earlier render results with PowerPointGraphics at those z-orders,
 * then saves and closes. Execute finally moves the temp file to the chosen path and opens it.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    using Dratanor.Elements.Results;
    using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
    using Dratanor.Logging;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Elements;
    using Dratanor.Oak.Core.Exceptions;
    using Dratanor.PowerPoint.Augmentation;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// The <see cref="ExportBakedCommand"/> handler
    /// </summary>
    internal class ExportBakedCommandHandler : ICommandHandler<ExportBakedCommand>
    {
        /// <summary>
        /// Bakes a file
        /// </summary>
        /// <param name="outputAdapter">The output adapter</param>
        /// <param name="presentationCollection">The presentation collection</param>
        /// <param name="fileName">The file name</param>
        private void BakeFile(PowerPointAdapter outputAdapter, IPresentationCollection presentationCollection, string fileName)
        {
            // The temp copy is opened as a new presentation. The lookup below expects the adapter
            // to have bound a session to it already.
            var presentation = presentationCollection.Open(fileName, false);

            if (!TryGetSessionBinder(outputAdapter, presentation, out var sessionBinder))
            {
                throw new InvalidOperationException($"Failed to get session binder for the presentation in the baking oven");
            }

            // The result is taken before the purged project is pushed, so the render loop below
            // still reads the pages that hold their objects.
            var projectResult = sessionBinder.Session.Pipeline.LastResult;
            var zOrderPosition = new Dictionary<PageObjectKey, int>();

            foreach (var pageBinder in sessionBinder.ProjectBinder.PageBinders)
            {
                foreach (var pageObjectBinder in pageBinder.PageObjectBinders)
                {
                    // Dictionary.Add throws ArgumentException if the same page object key appears
                    // twice, even across different pages.
                    zOrderPosition.Add(pageObjectBinder.PageObject.Key, pageObjectBinder.Shape.ZOrderPosition);
                }
            }

            // The pushed project keeps every page but empties each page's objects. The painting
            // below then works from the result captured earlier.
            sessionBinder.Session.Pipeline.Push(this.PurgeProject(projectResult.Project));
            using (var pathGeometryFileService = new PathGeometryFileService())
            {
                foreach (var pageBinder in sessionBinder.ProjectBinder.PageBinders)
                {
                    var painter = new PowerPointGraphics(pageBinder.Slide, pathGeometryFileService);
                    // Null children and elements that are not PageObjectElement are filtered out,
                    // so the cast in the loop cannot fail.
                    var pageRenderResults = projectResult.Document.Pages[pageBinder.Page.Key].RenderResult.ChildResults.Where(x => x != null && x.Element is PageObjectElement);
                    foreach (var renderResult in pageRenderResults)
                    {
                        try
                        {
                            // If a render result has no recorded z-order, the indexer throws
                            // KeyNotFoundException. The catch below logs it and skips only that
                            // object.
                            var zOrder = zOrderPosition[((PageObjectElement)renderResult.Element).PageObjectKey];

                            painter.Render(renderResult, zOrder);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one object is logged and rendering moves on. The file
                            // is still saved even if some objects were not painted.
                            Logger.Log(ex);
                        }
                    }
                }
            }

            // Saving and closing write the baked temp copy. Execute moves this file only after it
            // has been closed here.
            presentation.Save();
            presentation.Close();
        }

        /// <summary>
        /// Purges the <paramref name="project"/>
        /// </summary>
        /// <param name="project">The project</param>
        /// <returns>The purged project</returns>
        private Project PurgeProject(Project project)
        {
            // The builder is sized to the page count. Each page is added back in the same order
            // with an empty object list, so page count and page keys stay the same.
            var builder = ImmutableArray.CreateBuilder<Page>(project.Document.Pages.Length);
            foreach (var page in project.Document.Pages)
            {
                builder.Add(page.WithObjects(ImmutableArray<IPageObject>.Empty));
            }

            return project.WithDocument(project.Document.WithPages(builder.ToImmutable()));
        }

        /// <summary>
        /// Tries to get a new file name by showing save file dialog
        /// </summary>
        /// <param name="oldName">The old name</param>
        /// <param name="newName">The new name</param>
        /// <returns>True if a name could be determinered, otherwise false</returns>
        private bool TryGetNewFileName(string oldName, out string newName)
        {
            // For an active presentation named "Deck.pptx", the dialog suggests "Deck_exported"
            // and uses the .pptx extension and filter.
            var saveFileDialog = new SaveFileDialog
            {
                FileName = oldName + "_exported",
                DefaultExt = ".pptx",
                Filter = "PowerPoint presentations (.pptx)|*.pptx"
            };

            // ShowDialog returns a nullable bool, and both false and null count as a cancel.
            if (saveFileDialog.ShowDialog() == true)
            {
                newName = saveFileDialog.FileName;
                return true;
            }

            newName = null;
            return false;
        }

        /// <summary>
        /// Finds a session binder based on the <paramref name="presentation"/>
        /// </summary>
        /// <param name="adapter">The adapter</param>
        /// <param name="presentation">The presentation</param>
        /// <param name="sessionBinder">The session binder</param>
        /// <returns>True of the session binder was found, otherwise false</returns>
        private static bool TryGetSessionBinder(PowerPointAdapter adapter, IPresentation presentation, out SessionBinder sessionBinder)
        {
            // The first session whose project binder holds this presentation is used. A null
            // result signals failure to the caller.
            sessionBinder = adapter.SessionBinderManager.Sessions.FirstOrDefault(x => x.ProjectBinder.Presentation == presentation);
            return sessionBinder != null;
        }

        /// <inheritdoc />
        public void Execute(ExportBakedCommand command)
        {
            var application = command.OutputAdapter.Application;
            var presentation = application.ActiveWindow.DocumentWindow.Presentation;
            var presentationCollection = application.Presentations;
            // "Deck.pptx" becomes "Deck", which is the base for the suggested export name.
            var fileNameNoExt = Path.GetFileNameWithoutExtension(presentation.FullName);

            // A cancelled dialog returns before any copy is saved.
            if (!this.TryGetNewFileName(fileNameNoExt, out var newFileName))
            {
                return;
            }

            // The GUID gives each export its own temp file, so repeated exports never write to the
            // same path.
            var reportFile = Path.Combine(Path.GetTempPath(), $"grunt-export-{Guid.NewGuid()}.pptx");
            // SaveCopyAs writes a copy and leaves the open presentation as it is. All baking then
            // happens on the copy.
            presentation.SaveCopyAs(reportFile);

            this.BakeFile(command.OutputAdapter, presentationCollection, reportFile);

            try
            {
                // The existing target is deleted first because File.Move throws IOException when
                // the destination already exists.
                if (File.Exists(newFileName))
                {
                    File.Delete(newFileName);
                }

                File.Move(reportFile, newFileName);
            }
            catch (IOException)
            {
                // An IOException from the delete or the move becomes a UserViewableException that
                // names the target file. Other exception types are not caught here.
                throw new UserViewableException(Guid.Parse("{868D5E93-C3BF-4B09-8941-7F229BF87768}"), "Failed to save the file " + newFileName, "Failed to save file", false);
            }

            // The exported file is opened once it is in place.
            presentationCollection.Open(newFileName, true);
        }
    }
}
