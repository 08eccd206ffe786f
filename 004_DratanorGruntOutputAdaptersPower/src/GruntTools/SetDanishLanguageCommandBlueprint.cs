/*
 * Supplies the label, icon and supertip for the "Danish" proofing-language command. CreateHandler
 * builds a SetLanguageCommand with Language.Danish and returns what args.Commands.Bake makes of
 * it. Like the other single-language entries, it has no keytip.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class SetDanishLanguageCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider
    {
        public string Name
        {
            get { return "Danish"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditLanguageDanish; }
        }

        public string Screentip
        {
            // The tooltip title is the Name value, so it shows just "Danish".
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Set proofing language to Danish."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The Language value is the only argument, so it alone decides which language this
            // handler applies.
            SetLanguageCommand command = new SetLanguageCommand(Language.Danish);
            return args.Commands.Bake(command);
        }
    }
    
}
