/*
 * Supplies the "Save as Grunt template" entry for three PowerPoint context menus. The three sealed
 * factories differ only in their ID, which each obtains from the provider keyed by its own type.
 * The shared base uses that ID both for the menu element it declares and for the button it builds,
 * so the two stay matched. Pressing the button runs ShowSaveSlideAsTemplatesCommand through the
 * action factory.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Oak.UI.Commands;

using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Factories
{
    [UsedImplicitly]
    public sealed class AddSlideAsTemplateSlideSorterMenuFactory : AddSlideAsTemplateFactoryBase
    {
        /// <summary>
        /// Keying CreateID by the concrete type gives each menu its own ID, while all three share
        /// one label, icon and command.
        /// </summary>
        public AddSlideAsTemplateSlideSorterMenuFactory( IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider ) : base( buttonIdProvider.CreateID<AddSlideAsTemplateSlideSorterMenuFactory>() )
        {
        }
    }

    [UsedImplicitly]
    public sealed class AddSlideAsTemplateThumbnailMenuFactory : AddSlideAsTemplateFactoryBase
    {
        public AddSlideAsTemplateThumbnailMenuFactory( IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider ) : base( buttonIdProvider.CreateID<AddSlideAsTemplateThumbnailMenuFactory>() )
        {
        }
    }

    [UsedImplicitly]
    public sealed class AddSlideAsTemplateFrameMenuFactory : AddSlideAsTemplateFactoryBase
    {
        public AddSlideAsTemplateFrameMenuFactory( IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider ) : base( buttonIdProvider.CreateID<AddSlideAsTemplateFrameMenuFactory>() )
        {
        }
    }

    public abstract class AddSlideAsTemplateFactoryBase : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private static readonly string s_name = "Save as Grunt template";

        public AddSlideAsTemplateFactoryBase( string id )
        {
            _id = id;
        }

        /// <summary>
        /// Declares the menu item as an unsized action button with a visible label, using the same
        /// ID as the button that Create returns.
        /// </summary>
        public UnsizedButtonElement CreateElement()
        {
            var nameElement = new LabelAttributeElement( s_name,
                                                         RibbonLabelDisplay.Visible );

            return UnsizedButtonElement.CreateAction( _id,
                                                      nameElement );
        }

        public IRibbonButton Create( IOfficeActionFactory buttonActionFactory )
        {
            // A new command is created on each Create call and wrapped by the supplied action
            // factory.
            var command = new ShowSaveSlideAsTemplatesCommand();

            IOfficeAction addTemplatesCommand = buttonActionFactory.Create( command );

            return new SimpleRibbonButton( _id, s_name, addTemplatesCommand, s_icon );
        }

        private static readonly AbstractIcons s_icon = AbstractIcons.AppAdd;
        private readonly string _id;
    }
}
