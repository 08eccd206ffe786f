/*
 * Describes and builds one ribbon button that runs a BakePresentationCommand. The constructor
 * fixes an ID once. CreateElement turns that ID and the display name into a normal-sized
 * ButtonElement with a visible label. Create wraps a fresh command, through the supplied action
 * factory, into a SimpleRibbonButton with the same ID, name and camera icon, so the layout entry
 * and the live button match up by ID.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

using Dratanor.Oak.Core.Commands;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class BakePresentationFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public BakePresentationFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The ID is requested under this class's own type, and each factory in this folder
            // asks the provider with its own type argument.
            _id = buttonIdProvider.CreateID<BakePresentationFactory>();
        }


        public ButtonElement CreateElement()
        {
            const Size size = Size.Normal;
            var       labelDisplay = RibbonLabelDisplay.Show;

            var label = new LabelAttributeElement(
                s_name,
                labelDisplay
            );

            return ButtonElement.Create(
                _id,
                label,
                size,
                false,
                false,
                false
            );
        }

        /// <inheritdoc />
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = buttonActionFactory.Create<BakePresentationCommand>(
                new BakePresentationCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string          _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.Camera;
        private static readonly string        s_name = "Bake presentation";
    }
}
