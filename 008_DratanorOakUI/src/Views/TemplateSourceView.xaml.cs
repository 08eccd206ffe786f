/*
 * Code-behind for a template source entry that renames the source and narrows the gallery to it. A
 * right mouse press, or the navigation handler wired in XAML, raises the gallery's filter-update
 * event. That event carries a filter built from the bound TemplateSourceVM's Crate. Name edits are
 * written to the view model on Return or on losing focus, and Escape cancels them. Every handler
 * does nothing if the DataContext is not a TemplateSourceVM.
 */
using System.Windows.Input;
using Dratanor.Events.Wpf;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views
{
   /// <summary>
   /// Interaction logic for TemplateSourceView.xaml
   /// </summary>
   public partial class TemplateSourceView : UserControl
    {
        public TemplateSourceView()
        {
            InitializeComponent();
        }

        void Button_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            UpdateNavigation( );
        }

        void EditName_LostFocus( object sender, RoutedEventArgs e )
        {
            var vm = this.DataContext as TemplateSourceVM;
            if( vm == null )
                return;

            vm.EditName = EditName.Text;
            e.Handled = true;
        }

        void SetNavigationFilter( object sender, RoutedEventArgs e )
        {
            UpdateNavigation( );
        }

        void TextBox_KeyDown( object sender, KeyEventArgs e )
        {
            var vm = this.DataContext as TemplateSourceVM;
            if( vm == null )
                return;

            // Return and lost focus both copy EditName.Text into vm.EditName, so either one
            // commits the edit; any other key falls through unhandled and reaches the text box as
            // usual.
            if( e.Key == Key.Return )
            {
                vm.EditName = EditName.Text;
                e.Handled = true;
                return;
            }

            if( e.Key == Key.Escape )
            {
                vm.CancelEditName( );
                e.Handled = true;
                return;
            }
        }

        private void UpdateNavigation()
        {
            var vm = this.DataContext as TemplateSourceVM;
            if( vm == null )
                return;

            var filter = new SpecificSourceFilter( vm.Crate );
            this.RaiseEvent(new UpdateFilterRoutedEventArgs(TemplateGalleryView.UpdateFilterEvent, this, filter));
        }


    }
}
