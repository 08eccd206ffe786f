/*
 * Design-time template models whose previews are random-noise bitmaps. The two subclasses
 * overwrite properties after the base constructor runs: one sample is in the loading state with
 * missing metadata, and the other has a thumbnail that failed.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.Design
{
    public class TemplateDVM
    {
        public TemplateDVM()
        {
            var bitmap = CreateBitmap(1400, 1200);
            var thumbnail = CreateBitmap(600, 400);

            Preview = NotifyDesignTask.FromSuccess(bitmap);
            ThumbnailPreview = NotifyDesignTask.FromSuccess(thumbnail);
            MetaData = new BasicTemplateMetaData("Jordan Rivers", "Assessment slide #4");
        }

        public ITemplateMetaData MetaData { get; set; }
        public NotifyDesignTask<BitmapSource> Preview { get; set; }
        public NotifyDesignTask<BitmapSource> ThumbnailPreview { get; set; }

        private BitmapSource CreateBitmap(int width, int height)
        {
            var pixelFormat = PixelFormats.Bgr32;
            // Bytes per row, rounded up to whole bytes. For width 1400 with Bgr32 (32 bits) this
            // is (44800 + 7) / 8 = 5600, so the buffer for height 1200 holds 6,720,000 bytes.
            var stride = (width * pixelFormat.BitsPerPixel + 7) / 8;
            var pixels = new byte[stride * height];
            new System.Random().NextBytes(pixels);
            var bitmap = BitmapImage.Create(width, height, 96, 96, pixelFormat, null, pixels, stride);
            return bitmap;
        }
    }
}

namespace Dratanor.Oak.UI.Design
{
    public sealed class TemplateDVM2 : TemplateDVM
    {
        public TemplateDVM2()
        {
            // The base constructor has already built both bitmaps; this replaces only the
            // thumbnail and leaves Preview successful.
            ThumbnailPreview = NotifyDesignTask.FromLoading<BitmapSource>();
            MetaData = new MissingTemplateMetaData();
        }
    }

    public sealed class TemplateDVM3 : TemplateDVM
    {
        public TemplateDVM3()
        {
            ThumbnailPreview = NotifyDesignTask.FromError<BitmapSource>(new System.Exception("Some weird exception"));
        }
    }
}
