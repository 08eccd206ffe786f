/*
 * Builds a frozen WPF preview image for a slide template from presentation thumbnails.
 * CreatePreview resolves the pointer's file through the file service and asks the thumbnail reader
 * for every slide's thumbnail. It takes the one at the pointer's index and decodes it into a GDI
 * bitmap. Bitmap2BitmapImage then re-encodes that bitmap as PNG in memory and loads it as a
 * BitmapImage, optionally scaled by the given decode width or height.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public sealed class PowerPointSlideDataTemplatePreviewGenerator : ITemplatePreviewGenerator<PowerPointSlideDataTemplate, PageSettings>
    {
        private readonly IFileService _fileService;
        private readonly IPresentationThumbnailReader _presentationThumbnailReader;

        public PowerPointSlideDataTemplatePreviewGenerator(
            IPresentationThumbnailReader presentationThumbnailReader,
            IFileService fileService)
        {
            _presentationThumbnailReader = presentationThumbnailReader;
            _fileService = fileService;
        }

        /// <summary>
        /// Converts current bitmap to BitmapImage
        /// </summary>
        private static BitmapImage Bitmap2BitmapImage(
            Bitmap bitmap,
            int? decodePixelWidth = null,
            int? decodePixelHeight = null)
        {
            // https://stackoverflow.com/questions/20855710/optimize-converting-bitmap-to-bitmapimage
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                // Save leaves the position at the end, so the stream is rewound; otherwise the
                // BitmapImage would find no data to decode.
                ms.Position = 0;

                var result = new BitmapImage();
                result.BeginInit();
                result.StreamSource = ms;
                // OnLoad makes EndInit read the whole stream at once, so the image stays usable
                // after the using block disposes the MemoryStream.
                result.CacheOption = BitmapCacheOption.OnLoad;
                if (decodePixelWidth.HasValue)
                {
                    result.DecodePixelWidth = decodePixelWidth.Value;
                }
                if (decodePixelHeight.HasValue)
                {
                    result.DecodePixelHeight = decodePixelHeight.Value;
                }
                result.EndInit();
                // A frozen image is read-only and can be used from other threads, which matters
                // because the caller may resume on a thread-pool thread after
                // ConfigureAwait(false).
                result.Freeze();
                return result;
            }
        }

        public async Task<BitmapSource> CreatePreview(PowerPointSlideDataTemplate template, PageSettings environment, int? decodePixelWidth = null, int? decodePixelHeight = null)
        {
            var tp = template.Pointer;
            var pointer = tp as LocalPptxSlideTemplatePointer;
            if (pointer == null)
                throw new System.InvalidOperationException("Pointer must be LocalPptxSlideTemplatePointer");
            var filePath = _fileService.GetFilePath(pointer.PptxFile.FullName);
            var slides = (await _presentationThumbnailReader.ReadThumbnails(filePath).ConfigureAwait(false)).Slides;
            // pointer.Index is used as a position in the list of thumbnails the reader returned
            // for the whole file.
            using (var bmp = new Bitmap(slides[pointer.Index].Thumbnail.GetStream()))
            {
                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    return Bitmap2BitmapImage(bmp, decodePixelWidth, decodePixelHeight);
                }
            }
        }
    }
}
