namespace Dratanor.Oak.UI.Views
{
   using System.Windows.Controls;

   /// <summary>
   /// Interaction logic for EditableTemplatePageView.xaml
   /// </summary>
   public partial class EditableTemplatePageView : UserControl
   {
      public EditableTemplatePageView()
      {
         // Builds the controls declared in the XAML before anything uses them.
         InitializeComponent();
      }
   }
}
