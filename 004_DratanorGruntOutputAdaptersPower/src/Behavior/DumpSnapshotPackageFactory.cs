/*
 * Builds the debug ribbon button labelled for dumping a snapshot for integration tests, wired to a
 * DumpSnapshotPackageCommand. The constructor takes an ID from the provider, and CreateElement
 * returns a normal-sized ButtonElement with a shown label under that ID. Create wraps an action
 * made from a new command in a SimpleRibbonButton with the same ID, the name and the Debug icon.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;

using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Commands;


namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class DumpSnapshotPackageFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        public DumpSnapshotPackageFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<DumpSnapshotPackageFactory>();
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
            var command = buttonActionFactory.Create(
                new DumpSnapshotPackageCommand()
            );

            return new SimpleRibbonButton(_id, s_name, command, s_icon);
        }


        private readonly string       _id;
        private static readonly AbstractIcons s_icon = AbstractIcons.Debug;
        /// <summary>
        /// This label is used verbatim both in the element and on the button, so editing it changes
        /// both places.
        /// </summary>
        private static readonly string        s_name = "Dump snapshot (integration tests)";
    }
}
