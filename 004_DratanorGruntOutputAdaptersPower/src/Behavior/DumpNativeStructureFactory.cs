/*
 * Exposes a "Dump structure" ribbon button backed by a DumpNativeStructureCommand. CreateElement
 * describes it as a normal-sized ButtonElement with a visible label. Create obtains an action for
 * a fresh command from the supplied factory and returns it inside a SimpleRibbonButton. Both use
 * the ID fixed at construction and the same name, and the button also gets the Agent icon.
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
    public sealed class DumpNativeStructureFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public DumpNativeStructureFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<DumpNativeStructureFactory>();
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
            // Each call constructs a new command instance, so two Create calls give two buttons
            // that share one ID.
            var command = buttonActionFactory.Create(
                new DumpNativeStructureCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string       _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.Agent;
        private static readonly string        s_name = "Dump structure";
    }
}
