using System.Windows.Controls;
using Dratanor.Library.MVVM;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// Shows a user viewable exception's message in a popup window, as UserViewableExceptionWindow
    /// shows it in a window of its own.
    /// </summary>
    public partial class UserViewableExceptionView : UserControl, IViewable
    {
        public UserViewableExceptionView()
        {
            this.InitializeComponent();
        }

        public string ErrorMessage
        {
            get => this.PART_ErrorMessage.Text;
            set => this.PART_ErrorMessage.Text = value;
        }
    }
}
