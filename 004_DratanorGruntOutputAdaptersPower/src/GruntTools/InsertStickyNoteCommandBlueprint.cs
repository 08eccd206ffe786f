/*
 * Offers a "Sticky Note" ribbon entry with keytip "IS" and a supertip, and its screentip reuses
 * Name. Each CreateHandler call bakes a new InsertStickyNoteCommand through args.Commands.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Behavior;
    using Library.Meta;
    using Behavior.Commands;
    using Ribbon;

    public sealed class InsertStickyNoteCommandBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
    {
        public AbstractIcons Icon => AbstractIcons.StickyNote;

        public string Keytip => "IS";
        public string Name => "Sticky Note";
        public string Screentip => Name;

        public string Supertip => "Insert sticky notes to add comments directly on slide.";
        
        /// <summary>
        /// The return type carries the Oak.Core.Behavior prefix because this file does not import
        /// that namespace.
        /// </summary>
        public Oak.Core.Behavior.IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new InsertStickyNoteCommand());
        }
    }
}
