/*
 * Holds an ImageSnippet in a bindable property and, when the image is clicked, opens a modal
 * editor on it; confirming the edit stores the edited snippet back into that property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dratanor.Oak.UI.DTO;
using Dratanor.Oak.UI.Windows;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// Interaction logic for ImageSnippetThumbnail.xaml
    /// </summary>
    public partial class ImageSnippetThumbnail : UserControl
    {
        public ImageSnippetThumbnail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The metadata carries only a null change callback, so setting the value just stores it
        /// and runs no extra logic.
        /// </summary>
        public static readonly DependencyProperty ImageSnippetProperty =
            DependencyProperty.Register(nameof(ImageSnippet), typeof(ImageSnippet), typeof(ImageSnippetThumbnail), new PropertyMetadata(default(PropertyChangedCallback)));

        public ImageSnippet ImageSnippet
        {
            get { return (ImageSnippet)GetValue(ImageSnippetProperty); }
            set { SetValue(ImageSnippetProperty, value); }
        }




        private void ImageClicked(object sender, MouseButtonEventArgs e)
        {
            // The confirm command writes through the property setter, so anything bound to
            // ImageSnippet sees the edited snippet.
            var content = new ImageSnippetEditor(ImageSnippet)
            {
                ConfirmEditCommand = new Library.Commands.RelayCommand<ImageSnippet>(snippet => ImageSnippet = snippet)
            };
            // ShowDialog blocks until the window closes, and the using block then disposes it.
            using (ContainerWindow win = new ContainerWindow(content, "Edit screenshot"))
                win.ShowDialog();
        }
    }
}
