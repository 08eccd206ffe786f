using System.Windows;

namespace Dratanor.Oak.UI.Views.ToolboxEdits
{
    /// <summary>
    /// The views of the toolboxes' view models: a floating toolbox that holds these resources shows
    /// each view model it is given in its view.
    /// </summary>
    public partial class ToolboxEditorViews : ResourceDictionary
    {
        public ToolboxEditorViews()
        {
            InitializeComponent();
        }
    }
}
