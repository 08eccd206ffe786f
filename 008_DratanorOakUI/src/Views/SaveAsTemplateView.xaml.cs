/*
 * Code-behind for a user control that, once loaded, selects all text in PART_Name and gives it
 * keyboard focus, so typing replaces the text.
 */
using System.Windows;
using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
   public partial class SaveAsTemplateView : UserControl
   {
      public SaveAsTemplateView()
      {
         this.InitializeComponent();
         this.Loaded += this.SavePageObjectToFileView_Loaded;
      }

      private void SavePageObjectToFileView_Loaded(object sender, RoutedEventArgs e)
      {
         this.PART_Name.SelectAll();
         this.PART_Name.Focus();
      }
   }
}
