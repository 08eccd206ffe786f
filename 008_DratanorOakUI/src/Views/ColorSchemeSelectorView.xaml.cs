using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
    /// <summary>
    /// The colour scheme a chart or Gantt chart uses, as a row of its swatches (<see cref="ViewModels.ColorSchemeSelectorVM"/>).
    /// </summary>
    public partial class ColorSchemeSelectorView : UserControl
    {
        public ColorSchemeSelectorView()
        {
            InitializeComponent();
        }
    }
}
