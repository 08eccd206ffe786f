/*
 * Supplies the "Convert to Grunt chart" context-menu button. The constructor takes an ID keyed by
 * this type, and CreateElement declares a labelled action button with it. Create builds a ribbon
 * button with the same ID that runs ConvertSelectedChartToGruntCommand through the supplied action
 * factory.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Factories
{
    [UsedImplicitly]
    public sealed class ConvertSelectedChartConxextMenuButtonFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private static readonly string s_name = "Convert to Grunt chart";

        public ConvertSelectedChartConxextMenuButtonFactory( IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider )
        {
            _id = buttonIdProvider.CreateID<ConvertSelectedChartConxextMenuButtonFactory>( );
        }

        public UnsizedButtonElement CreateElement( )
        {
            var nameElement = new LabelAttributeElement( s_name, RibbonLabelDisplay.Visible );

            return UnsizedButtonElement.CreateAction( _id, nameElement );
        }

        public IRibbonButton Create( IOfficeActionFactory buttonActionFactory )
        {
            // Each Create call wraps a new command instance in an action.
            var command = new ConvertSelectedChartToGruntCommand();
            var action = buttonActionFactory.Create( command );

            // The element and the button share _id, which binds the menu entry to this action.
            return new SimpleRibbonButton( _id, s_name, action, s_icon );
        }

        private static readonly AbstractIcons s_icon = AbstractIcons.AppChartTemplate;
        private readonly string _id;
    }
}
