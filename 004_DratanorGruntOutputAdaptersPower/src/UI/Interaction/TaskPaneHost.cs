using System.Windows;
using System.Windows.Controls;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Oak.UI.Windows;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The task pane at the right edge of the overlay; its view model is shown through its view.
    /// </summary>
    public sealed class TaskPaneHost : ContentControl
    {
        public TaskPaneHost()
        {
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Stretch;
            ContentTemplateSelector = ViewTemplateSelector.Instance;
        }

        public BasicTaskpaneVM BasicTaskpane
        {
            get => Content as BasicTaskpaneVM;
            set => Content = value;
        }
    }
}
