/*
 * Shows a DataRun's text inline in a WPF flow document as a bordered, rounded box that is
 * vertically centred on the line, and keeps the run so that callers can read it back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.Controls
{
    public class DataRunInlineContainer : InlineUIContainer
    {
        public DataRunInlineContainer(DataRun run) {
            DataRun = run;
            var border = new Border {
                Background = new SolidColorBrush(Color.FromArgb(1, 240, 0, 0)),
                BorderThickness = new Thickness(0, 2, 0, 2),
                BorderBrush = Brushes.Brown,
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(0, 2, 0, 2)
            };
            // The text is copied once at construction, so later changes to the run or to the
            // DataRun property do not update the displayed text.
            border.Child = new TextBlock(new Run(run.Text));
            Child = border;
            base.BaselineAlignment = BaselineAlignment.Center;
        }

        public DataRun DataRun { get; set; }
    }
}
