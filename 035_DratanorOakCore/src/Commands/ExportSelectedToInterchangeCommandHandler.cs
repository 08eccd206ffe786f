/*
 * Exports the single selected table object into three files that share a random GUID base name: an
 * indented interchange JSON canvas, an SVG of the table's rendered artifacts, and a binary .grp
 * project holding only that table. Execute takes the table from the selection pipeline's last
 * result and passes it to ContentModelExporter. It writes the JSON first, then tries the SVG and
 * .grp steps separately, so a failure in either becomes a warning instead of ending the export.
 * Both of those steps read the project pipeline's last result.
 */
#region

using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Dratanor.Elements.Modules;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Interchange;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Serialization;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Grunt.Interchange.V1.ContentModel.Serialization;
using Dratanor.Library.Graphs;
using Canvas = Grunt.Interchange.V1.ContentModel.Definitions.Canvas;

#endregion

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The attributes declare that this handler needs an active page and exactly one selected page
/// object, and register it as a scoped command handler.
/// </summary>
[VisualizeProgress]
[HasActivePage]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ExportSelectedToInterchangeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class ExportSelectedToInterchangeCommandHandler : ICommandHandler<ExportSelectedToInterchangeCommand, ICommandContext>
{
    /// <summary>
    /// These options copy JsonConfig.CanvasOptions and add indentation, so the written JSON is
    /// readable.
    /// </summary>
    private static readonly JsonSerializerOptions s_writeOptions = new(JsonConfig.CanvasOptions)
    {
        WriteIndented = true
    };

    /// <summary>
    /// The type info is resolved once from s_writeOptions, so every serialization uses the same
    /// indented canvas contract.
    /// </summary>
    private static readonly JsonTypeInfo<Canvas> s_canvasTypeInfo =
        (JsonTypeInfo<Canvas>)s_writeOptions.GetTypeInfo(typeof(Canvas));

    private readonly ISelectionPipeline _selectionPipeline;
    private readonly IProjectPipeline _projectPipeline;
    private readonly ISvgElementsRenderer _svgRenderer;
    private readonly ISerializationService _serializationService;
    private readonly ContentModelExporter _exporter;

    public ExportSelectedToInterchangeCommandHandler(
        ISelectionPipeline selectionPipeline,
        IProjectPipeline projectPipeline,
        ISvgElementsRenderer svgRenderer,
        ISerializationService serializationService,
        ContentModelExporter exporter)
    {
        _selectionPipeline = selectionPipeline;
        _projectPipeline = projectPipeline;
        _svgRenderer = svgRenderer;
        _serializationService = serializationService;
        _exporter = exporter;
    }

    public void Execute(ExportSelectedToInterchangeCommand command, ICommandContext ctx)
    {
        // Despite its name, this list collects warning text from failed SVG and GRP steps, and a
        // non-empty list switches the final title to the warning variant.
        var successes = new List<string>();

        try
        {
            // Get the selected table object.
            var result = _selectionPipeline.LastResult.PageObjectSelections.FirstOrDefault();
            // Only the first selection is inspected; if it is missing or not a table, no files are
            // written.
            if (result is not TableObjectSelectionResult tableSelection)
            {
                ShowMessage("No table object selected.", "Export Failed");
                return;
            }

            var tableObjectResult = tableSelection.TableObjectResult;
            var tableObject = tableObjectResult.TableObject;
            var structure = tableObjectResult.Structure;

            // Export via ContentModelExporter.
            var clipBounds = tableObject.Position.GetBounds();
            // The table is clipped to its own position bounds, so the exported component covers
            // exactly the object's area.
            var gruntTable = _exporter.ExportTable(
                tableObject,
                structure,
                clipBounds,
                null,
                null);

            // Serialize to JSON.
            var canvas = new Canvas
            {
                Schema = "https://schemas.grunt.io/api/interchange/1.0/canvas.schema.json",
                Components = [gruntTable]
            };
            var json = JsonSerializer.Serialize(canvas, s_canvasTypeInfo);

            // Resolve output directory: TestFiles/Renders/ (no subfolder).
            var outputDir = GetInterchangeOutputDirectory();
            // Creating an existing directory does nothing, so repeated exports reuse the same
            // folder.
            Directory.CreateDirectory(outputDir);
            // A fresh GUID per run groups the .json, .svg and .grp files together and keeps them
            // from overwriting earlier exports.
            var baseName = Guid.NewGuid().ToString();
            var jsonPath = Path.Combine(outputDir, baseName + "-1.json");
            var svgPath = Path.Combine(outputDir, baseName + "-1.svg");
            var grpPath = Path.Combine(outputDir, baseName + "-1.grp");

            // The JSON is written before the optional steps, so it exists even when both of them
            // fail.
            File.WriteAllText(jsonPath, json);

            // Generate SVG of the table.
            try
            {
                ExportSvg(svgPath, tableObject.Key);
            }
            catch (Exception ex)
            {
                successes.Add($"SVG: {ex.Message}");
            }

            // Generate .grp of the table.
            try
            {
                ExportGrp(grpPath, tableObject);
            }
            catch (Exception ex)
            {
                successes.Add($"GRP: {ex.Message}");
            }

            // File.Exists lists only the files actually written; ExportSvg can return without
            // writing, for example when the table is not in any rendered page, and in that case
            // .svg is left out without any warning.
            var message = $"Exported to:\n{outputDir}\\{baseName}.*\n\nFiles: .json{(File.Exists(svgPath) ? ", .svg" : "")}{(File.Exists(grpPath) ? ", .grp" : "")}";
            if (successes.Count > 0)
            {
                message += "\n\nWarnings:\n" + string.Join("\n", successes);
            }

            ShowMessage(message, successes.Count > 0 ? "Export (with warnings)" : "Export Successful");
        }
        catch (Exception ex)
        {
            // This outer catch covers selection, export, serialization, directory lookup and JSON
            // write failures, all reported as a full failure.
            ShowMessage("Export failed:\n" + ex.Message, "Export Failed");
        }
    }

    private static void ShowMessage(string message, string title)
    {
    }

    private void ExportSvg(string svgPath, PageObjectKey pageObjectKey)
    {
        // This searches every page's top-level render children for the element carrying this page
        // object key.
        var pageResult = _projectPipeline.LastResult.Document.Pages
            .FirstOrDefault(p => p.RenderResult.ChildResults
                .Any(x => x.Element is PageObjectElement pe && pe.PageObjectKey == pageObjectKey));

        if (pageResult == null)
        {
            return;
        }

        var tablePageResult = pageResult.RenderResult.ChildResults
            .FirstOrDefault(x => x.Element is PageObjectElement pe && pe.PageObjectKey == pageObjectKey);

        if (tablePageResult == null)
        {
            return;
        }

        // The SVG is clipped to bounds derived from the table's own ordered artifacts, so it shows
        // only the table and not the rest of the page.
        var artifacts = tablePageResult.GetOrderedArtifactsRecursive().ToList();
        var drawBounds = ArtifactRenderingModule.GetDrawBounds(Rectangle.Empty, artifacts);
        var svg = _svgRenderer.RenderClippedToString(drawBounds, artifacts);

        File.WriteAllText(svgPath, svg);
    }

    private void ExportGrp(string grpPath, TableObject tableObject)
    {
        // Settings come from the document's first page, which is not necessarily the one holding
        // the table, and fall back to PageSettings.Empty when there are no pages.
        var pageSettings = _projectPipeline.LastResult.Document.Pages.FirstOrDefault()?.Page.Settings ?? PageSettings.Empty;
        // New unique page and project keys make the .grp a standalone one-page project containing
        // only this table.
        var grpPage = Page.Create(PageKey.CreateUnique(), pageSettings, [tableObject]);
        var grpProject = Project.Create(ProjectKey.CreateUnique(), [grpPage]);

        var ioFactory = new BinarySerializationIOFactory();
        // File.Create overwrites any existing file, and the using statement closes the stream
        // after serialization.
        using var stream = File.Create(grpPath);
        _serializationService.Serialize(ioFactory, stream, grpProject);
    }

    /// <summary>
    /// NoInlining keeps GetExecutingAssembly tied to this assembly even if a caller from another
    /// assembly could otherwise inline this method.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string GetInterchangeOutputDirectory()
    {
        var currentDir = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!);
        // The walk goes up one parent at a time until a folder contains .git; for example, from
        // repo/bin/Debug it checks Debug, then bin, then repo.
        while (currentDir != null && !Directory.Exists(Path.Combine(currentDir.FullName, ".git")))
        {
            currentDir = currentDir.Parent;
        }

        if (currentDir == null)
        {
            throw new DirectoryNotFoundException("Could not locate repository root.");
        }

        // Output always goes to TestFiles/Renders under the repository root, with no subfolder.
        return Path.Combine(currentDir.FullName, "TestFiles", "Renders");
    }
}
