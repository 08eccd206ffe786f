/*
 * Template view model for a DebugTemplate that loads its preview and thumbnail from the template's
 * file path on the first read of each property. The loads add delays and fail at random so that
 * the loading and error displays can be exercised. Each property getter creates its task at most
 * once under its own lock, and later reads return the same NotifyTask.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class DebugTemplateVM : TemplateVM
    {
        private readonly object _previewLock = new object();
        private readonly object _thumbnailLock = new object();

        private NotifyTask<BitmapSource> _preview;
        private DebugTemplate _template;
        private NotifyTask<BitmapSource> _thumbnailPreview;

        public DebugTemplateVM(DebugTemplate template)
        {
            _template = template ?? throw new ArgumentNullException(nameof(template));
        }

        public override ITemplateMetaData MetaData
        {
            get { return _template.MetaData; }
        }

        public override NotifyTask<BitmapSource> Preview
        {
            get
            {
                // The check and the creation sit inside the lock, so concurrent first reads cannot
                // start two preview loads; once set, the field is never reassigned.
                lock (_previewLock)
                {
                    if (_preview == null)
                    {
                        _preview = NotifyTask.Create(CreatePreview());
                    }
                }
                return _preview;
            }
        }

        public override ITemplate Source
        {
            get { return _template; }
        }

        public override NotifyTask<BitmapSource> ThumbnailPreview
        {
            get
            {
                lock (_thumbnailLock)
                {
                    if (_thumbnailPreview == null)
                    {
                        _thumbnailPreview = NotifyTask.Create(CreateThumbnailPreview());
                    }
                }
                return _thumbnailPreview;
            }
        }

        private async Task<BitmapSource> CreatePreview()
        {
            // Next(0, 10) yields 0 to 9, so the values 6 to 9 fail, about 4 calls in 10. The
            // exception is thrown inside an async method, so it faults the returned task rather
            // than the getter.
            if(new Random().Next(0, 10) > 5) throw new InvalidOperationException("Let's test the error system");

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.None;
            bitmap.UriSource = new Uri(_template.PreviewFilepath);
            bitmap.EndInit();

            await Task.Delay(1500);
            return bitmap;
        }

        private async Task<BitmapSource> CreateThumbnailPreview()
        {
            if (new Random().Next(0, 10) > 7)
                throw new InvalidOperationException("Let's test the error system");

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.None;
            bitmap.UriSource = new Uri(_template.PreviewFilepath);
            // Decodes the image at 600 pixels wide; with no DecodePixelHeight set, the height
            // follows the aspect ratio. Here only 8 and 9 fail, about 2 calls in 10.
            bitmap.DecodePixelWidth = 600;
            bitmap.EndInit();
            
            await Task.Delay(1000);
            return bitmap;
        }
    }
}
