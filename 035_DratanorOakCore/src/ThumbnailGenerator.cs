using System.Collections.Immutable;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using Dratanor.Data.DataServices;
using Dratanor.Grunt.OutputAdapters.PowerPoint;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// Renders the page object of a stored template as the slides show it: the page object goes on a
    /// page of a project of its own, with its data service and resources, through the project pipeline,
    /// and its render result is drawn through GDI+ (as for the EMF pictures) into a bitmap of its size.
    /// </summary>
    public sealed class ThumbnailGenerator : IThumbnailGenerator
    {
        private const float PixelsPerPoint = 96f / 72f;

        private readonly IProcess<Project, ProjectResult> _process;
        private readonly IGdiElementsRenderer _renderer;
        private readonly IResultInspection _resultInspection;

        public ThumbnailGenerator(IProjectPipelineProcessFactory processFactory, IResultInspection resultInspection, IGdiElementsRenderer renderer)
        {
            _process = (processFactory ?? throw new ArgumentNullException(nameof(processFactory))).CreateProcess();
            _resultInspection = resultInspection ?? throw new ArgumentNullException(nameof(resultInspection));
            _renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
        }

        public BitmapSource GenerateThumbnail(PageObjectResourceData resource)
        {
            var project = Project.Create(ProjectKey.CreateUnique(), Page.Create(PageKey.CreateUnique(), resource.PageObject))
                .WithResources(ResourceCollection.Create(resource.Resources))
                .WithDataServices(resource.DataService.HasValue ? ImmutableArray.Create(resource.DataService.Value) : ImmutableArray<IDataService>.Empty);
            var renderResult = _resultInspection.FindRenderResult(_process.Resolve(project), resource.PageObject.Key);

            var bounds = renderResult.RenderBounds;
            using var bitmap = new System.Drawing.Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width * PixelsPerPoint)), Math.Max(1, (int)Math.Ceiling(bounds.Height * PixelsPerPoint)));
            bitmap.SetResolution(96, 96);
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.TranslateTransform(-(float)bounds.X, -(float)bounds.Y);
                _renderer.Render(graphics, renderResult.GetOrderedArtifactsRecursive());
            }

            using var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            // Decoded at once, so the image outlives the stream; frozen, so any thread may use it.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
