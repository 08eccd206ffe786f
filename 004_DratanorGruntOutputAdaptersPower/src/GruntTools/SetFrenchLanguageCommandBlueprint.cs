/*
 * Supplies the label, icon and supertip for the "French" proofing-language command. CreateHandler
 * builds a SetLanguageCommand with Language.French and returns what args.Commands.Bake produces.
 * Like the other single-language entries, it has no keytip.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class SetFrenchLanguageCommandBlueprint :
       IPowerPointCommandHandlerBlueprint,
       IRibbonImageProvider
    {
        public string Name
        {
            get { return "French"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditLanguageFrench; }
        }

        public string Screentip
        {
            // The tooltip title is the Name value, so renaming the entry also changes its tooltip
            // title.
            get { return Name; }
        }

        public string Supertip
        {
            get { return "Set proofing language to French."; }
        }

        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            // A new command holding Language.French is created for every handler requested.
            SetLanguageCommand command = new SetLanguageCommand(Language.French);
            return args.Commands.Bake(command);
        }
    }
    
}
