/*
 * Supplies the label, icon and supertip for the "English (UK)" proofing-language command.
 * CreateHandler builds a SetLanguageCommand with Language.English_UK and passes it to
 * args.Commands.Bake. The class is not sealed and declares no keytip.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class SetEnglishUKLanguageCommandBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider
    {
        public string Name
        {
            get { return "English (UK)"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditLanguageEnglishUk; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Set proofing language to English (UK)."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // English_UK is one of two English values here; the US blueprint passes English_US to
            // the same command type.
            SetLanguageCommand command = new SetLanguageCommand(Language.English_UK);
            return args.Commands.Bake(command);
        }
    }

}
