/*
 * Code-behind for a WPF user control whose only logic is loading its XAML layout.
 */
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.PropertyEdits;

/// <summary>Interaction logic for numberformatpropertyeditview.xaml</summary>
public partial class NumberFormatPropertyEditView : UserControl
{
    public NumberFormatPropertyEditView()
    {
        InitializeComponent();
    }
}
