using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Resources;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// One image resource of the image gallery; the gallery marks at most one of them selected.
    /// </summary>
    /// <remarks>
    /// The gallery hands in its thumbnail generator; it renders stored page objects only, so the
    /// image is shown from the resource itself.
    /// </remarks>
    public sealed class ImageResourceVM : ViewModelBase
    {
        private readonly IImageResource _image;
        private bool _isSelected;

        public ImageResourceVM(IThumbnailGenerator thumbnailGenerator, IImageResource image)
        {
            _image = image ?? throw new ArgumentNullException(nameof(image));
        }

        public ResourceItemKey Key => _image.Key;

        public bool IsSelected => _isSelected;

        /// <summary>
        /// Selects the image (one click); the view passes the image's key.
        /// </summary>
        public ICommand ImageSelectedCommand { get; set; }

        /// <summary>
        /// Applies the image (double click or Enter); the view passes the image's key.
        /// </summary>
        public ICommand ImageSetSelectedCommand { get; set; }

        public void SetSelected(bool isSelected)
        {
            if (_isSelected == isSelected)
            {
                return;
            }

            _isSelected = isSelected;
            NotifyPropertyChanged(nameof(IsSelected));
        }
    }
}
