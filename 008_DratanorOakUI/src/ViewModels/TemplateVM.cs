using System.Windows.Media.Imaging;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A template as the gallery shows it: its meta data, the template itself and its previews,
    /// which load in the background.
    /// </summary>
    public abstract class TemplateVM : ViewModelBase
    {
        public abstract ITemplateMetaData MetaData { get; }

        public abstract NotifyTask<BitmapSource> Preview { get; }

        public abstract ITemplate Source { get; }

        public abstract NotifyTask<BitmapSource> ThumbnailPreview { get; }
    }
}
