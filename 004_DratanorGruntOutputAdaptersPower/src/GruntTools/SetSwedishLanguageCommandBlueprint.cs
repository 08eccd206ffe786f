/*
 * Supplies the label, icon and supertip for the "Swedish" proofing-language command. CreateHandler
 * builds a SetLanguageCommand with Language.Swedish and passes it to args.Commands.Bake. The class
 * is not sealed and declares no keytip.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class SetSwedishLanguageCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider
    {
        public string Name
        {
            get { return "Swedish"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditLanguageSwedish; }
        }

        public string Screentip
        {
            // The tooltip title is the Name value, so it shows just "Swedish".
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Set proofing language to Swedish."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // The language is set at construction, and each call creates a separate command.
            SetLanguageCommand command = 
                new SetLanguageCommand(Language.Swedish);

            return args.Commands.Bake(command);
        }
    }
    

}
