/*
 * A WPF window that shows a UserViewableException's title and message, and closes when its button
 * is clicked.
 */
using System.Windows;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// Interaction logic for UserViewableExceptionWindow.xaml
    /// </summary>
    public partial class UserViewableExceptionWindow : Window
    {
        public UserViewableExceptionWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Reads and writes the text of the PART_ErrorMessage element.
        /// </summary>
        public string ErrorMessage
        {
            get => this.PART_ErrorMessage.Text;
            set => this.PART_ErrorMessage.Text = value;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Copies the exception's Title and Message into a new window; the caller must show it.
        /// </summary>
        public static UserViewableExceptionWindow Create(UserViewableException exception)
        {
            return new UserViewableExceptionWindow
            {
                Title = exception.Title,
                ErrorMessage = exception.Message,
            };
        }
    }
}
