/*
 * Code-behind for a user control that moves keyboard focus to AddTagTextBox every time the control
 * raises Loaded, since the lambda is never unsubscribed.
 */
using System.Windows.Controls;


namespace Dratanor.Oak.UI.Views
{
   public partial class TagCollectionView : UserControl
   {
      public TagCollectionView()
      {
         this.InitializeComponent();

         this.Loaded += (sender, args) =>
         {
            this.AddTagTextBox.Focus();
         };
      }
   }
}
