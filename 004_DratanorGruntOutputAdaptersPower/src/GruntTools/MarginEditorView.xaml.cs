using System.Windows.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
   /// <summary>
   /// The page of MarginEditorVM, the margin editor.
   /// </summary>
   public partial class MarginEditorView : UserControl
   {
      public MarginEditorView()
      {
         InitializeComponent();
      }
   }
}
