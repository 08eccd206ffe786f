using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits
{
    /// <summary>
    /// A table cell's toolbox (<see cref="ViewModels.ToolboxEdits.CellToolboxVM"/>): bold, italic, font size, font colour, fill, paragraph spacing and text alignment.
    /// </summary>
    public partial class CellToolboxView : UserControl
    {
        public CellToolboxView()
        {
            InitializeComponent();
        }
    }
}
