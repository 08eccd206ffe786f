/*
 * Code-behind for a control that resets the template gallery to show every source. Both a right
 * mouse press previewed on a button and the navigation handler wired in XAML raise the gallery's
 * filter-update event with a new all-sources filter.
 */
using System.Windows.Input;
using Dratanor.Events.Wpf;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.ViewModels;
using System.Windows.Controls;
using System.Windows;

namespace Dratanor.Oak.UI.Views
{
   /// <summary>
   /// Interaction logic for AllTemplateSourcesView.xaml
   /// </summary>
   public partial class AllTemplateSourcesView : UserControl
    {
        public AllTemplateSourcesView()
        {
            InitializeComponent();
        }

        void Button_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            UpdateNavigation( );
        }

        void SetNavigationFilter( object sender, RoutedEventArgs e )
        {
            UpdateNavigation( );
        }

        private void UpdateNavigation()
        {
            var filter = new AllSourcesFilter();
            // The event is raised on this control, so which elements receive the filter depends on
            // how TemplateGalleryView registered UpdateFilterEvent.
            this.RaiseEvent( new UpdateFilterRoutedEventArgs( TemplateGalleryView.UpdateFilterEvent, this, filter ) );
        }
    }
}
