using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The colour schemes a chart or Gantt chart can take, each as its swatches, the one in use selected (<see cref="ViewModels.ColorSchemeSelectorVM"/>).
    /// </summary>
    public partial class ColorSchemeSelectorView : UserControl
    {
        public ColorSchemeSelectorView()
        {
            InitializeComponent();
        }
    }
}
