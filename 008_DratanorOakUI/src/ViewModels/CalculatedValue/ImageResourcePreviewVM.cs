using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Services;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.UI.ViewModels.CalculatedValue
{
    /// <summary>
    /// The preview of one image resource (<c>ImageResourcePreviewView</c>); a logo suggestion sets
    /// the image once its resource has loaded.
    /// </summary>
    public sealed class ImageResourcePreviewVM : ViewModelBase, IInjectableViewModel
    {
        private IImageResource _imageResource;

        public IImageResource ImageResource
        {
            get => _imageResource;
            set => SetAndNotifyPropertyChanged(ref _imageResource, value);
        }
    }
}
