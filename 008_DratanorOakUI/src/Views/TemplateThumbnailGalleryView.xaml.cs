/*
 * Code-behind for the template thumbnail gallery; its constructor only loads the XAML, so item
 * layout and bindings are declared there.
 */
namespace Dratanor.Oak.UI.Views
{
   using Dratanor.Foundation;
   using Dratanor.Oak.UI.ViewModels;
   using Grunt;
   using System.Windows;
   using System.Windows.Controls;
   using GongSolutions.Wpf.DragDrop.Utilities;

   /// <summary>
   /// Interaction logic for TemplateThumbnailGalleryView.xaml
   /// </summary>
   public partial class TemplateThumbnailGalleryView : UserControl
   {
      public TemplateThumbnailGalleryView()
      {
         InitializeComponent();
      }
   }
}
