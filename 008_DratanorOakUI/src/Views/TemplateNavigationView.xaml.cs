/*
 * Code-behind that keeps keyboard focus on SearchField: the field is focused on the first load and
 * again from the mouse-down handler, and pressing Escape in the field clears its text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Dratanor.Oak.UI.Views
{
   public partial class TemplateNavigationView : UserControl
   {
      public TemplateNavigationView()
      {
         this.InitializeComponent();

         this.Loaded += this.TemplateNavigationView_Loaded;
      }

      private void SearchControl_OnMouseDown(object sender, MouseButtonEventArgs e)
      {
         this.SetFocusToSearchField();
      }

      private void SearchField_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.Escape)
         {
            this.SearchField.Clear();
            e.Handled = true;
         }
      }

      private void SetFocusToSearchField()
      {
         try
         {
            this.SearchField.Focus();
         }
         catch
         {
            //swallow
         }
      }

      private void TemplateNavigationView_Loaded(object sender, RoutedEventArgs e)
      {
         // Unsubscribing first means the initial focus happens only on the first Loaded, not each
         // time the control is reloaded.
         this.Loaded -= this.TemplateNavigationView_Loaded;

         this.SetFocusToSearchField();
      }

   }
}
