using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The task pane at the right edge of the overlay.
    /// </summary>
    public sealed class TaskPaneHost : ContentControl
    {
        public TaskPaneHost()
        {
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Stretch;
        }

        public BasicTaskpaneVM BasicTaskpane
        {
            get => Content as BasicTaskpaneVM;
            set => Content = value;
        }
    }
}
