/*
 * Exposes a page object resource data template to the view, with a full preview and a thumbnail
 * created on demand. Each image is produced by the preview generator on a thread-pool task that is
 * wrapped in NotifyTask, so bindings can track when it completes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class PageObjectResourceDataTemplateVM : TemplateVM
    {
        private readonly ITemplatePreviewGenerator<PageObjectResourceDataTemplate> _previewGenerator;
        private Lazy<NotifyTask<BitmapSource>> _preview;
        private PageObjectResourceDataTemplate _template;
        private Lazy<NotifyTask<BitmapSource>> _thumbnailPreview;

        public PageObjectResourceDataTemplateVM(
            PageObjectResourceDataTemplate template,
            ITemplatePreviewGenerator<PageObjectResourceDataTemplate> previewGenerator)
        {
            _template = template
                ?? throw new ArgumentNullException(nameof(template));

            _previewGenerator = previewGenerator
                ?? throw new ArgumentNullException(nameof(previewGenerator));

            // Lazy defers generation until Preview or ThumbnailPreview is first read, and every
            // later read returns the same task, so each image is generated at most once per view
            // model.
            _preview = new Lazy<NotifyTask<BitmapSource>>(CreatePreview);
            _thumbnailPreview = new Lazy<NotifyTask<BitmapSource>>(CreateThumbnailPreview);
        }

        public override ITemplateMetaData MetaData => _template.MetaData;

        public override NotifyTask<BitmapSource> Preview => _preview.Value;

        public override ITemplate Source => _template;

        public override NotifyTask<BitmapSource> ThumbnailPreview => _thumbnailPreview.Value;

        private NotifyTask<BitmapSource> CreatePreview() =>
            NotifyTask.Create(
                Task.Run(() => _previewGenerator.CreatePreview(_template)));

        private NotifyTask<BitmapSource> CreateThumbnailPreview() =>
            NotifyTask.Create(
                Task.Run(() => _previewGenerator.CreatePreview(_template, decodePixelWidth: 600)));
    }
}
