using System.Collections.Generic;
using Microsoft.Win32;

namespace Dratanor.Oak.UI.Behaviors
{
    /// <summary>
    /// Lets the user pick image files (the bitmap formats an image resource decodes) in an open
    /// file dialog.
    /// </summary>
    public sealed class ImageFileLocator : IFileLocator
    {
        private readonly string _initialDirectory;
        private readonly bool _multiSelect;
        private readonly bool _validateNames;

        public ImageFileLocator(bool multiSelect, bool validateNames, string initialDirectory)
        {
            _multiSelect = multiSelect;
            _validateNames = validateNames;
            _initialDirectory = initialDirectory;
        }

        public bool Result { get; private set; }

        /// <summary>
        /// Returns no path when the dialog is cancelled.
        /// </summary>
        public IEnumerable<string> Locate()
        {
            var dialog = new OpenFileDialog
            {
                Multiselect = _multiSelect,
                ValidateNames = _validateNames,
                InitialDirectory = _initialDirectory ?? string.Empty,
                Filter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff)|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff"
            };

            Result = dialog.ShowDialog() == true;

            return Result ? dialog.FileNames : new string[0];
        }
    }
}
