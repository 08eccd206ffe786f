using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The number format controls side by side (<see cref="ViewModels.ToolboxEdits.Properties.NumberFormatControlCollectionVM"/>), each through its view.
    /// </summary>
    public partial class NumberFormatControlCollectionView : UserControl
    {
        public NumberFormatControlCollectionView()
        {
            InitializeComponent();
        }
    }
}
