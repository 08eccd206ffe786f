/*
 * Code-behind for the template gallery filter control; its constructor only loads the XAML, so any
 * filter layout and bindings are declared there rather than in code.
 */
using Dratanor.Oak.UI.ViewModels;
using System.Windows.Controls;
using System.Windows;
using Dratanor.Events.Wpf;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.UI.Views
{
   /// <summary>
   /// Interaction logic for TemplateGalleryFilterView.xaml
   /// </summary>
   public partial class TemplateGalleryFilterView : UserControl
   {
      public TemplateGalleryFilterView()
         : base()
      {
         this.InitializeComponent();
      }
   }
}
