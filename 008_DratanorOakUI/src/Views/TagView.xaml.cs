using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
   /// <summary>
   /// Interaction logic for TagView.xaml
   /// </summary>
   public partial class TagView : UserControl
   {
      public TagView()
         : base()
      {
         // Builds the controls declared in the XAML before anything uses them.
         this.InitializeComponent();
      }
   }
}
