/*
 * Code-behind for the template-save view. Once the control has loaded, it selects all text in the
 * name box and focuses it, so typing replaces the current text.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views;

/// <summary>Interaction logic for savepageobjecttofileview.xaml</summary>
public partial class SavePageObjectToFileView : UserControl
{
    public SavePageObjectToFileView()
    {
        InitializeComponent();
        Loaded += SavePageObjectToFileView_Loaded;
    }

    private void SavePageObjectToFileView_Loaded(object sender, RoutedEventArgs e)
    {
        this.PART_Name.SelectAll();
        this.PART_Name.Focus();
    }
}
