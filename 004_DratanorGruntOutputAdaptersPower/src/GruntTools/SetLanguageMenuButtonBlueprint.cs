/*
 * Supplies the label, icon, supertip and keytip "L" for the "Set Language" ribbon button, and
 * creates its handler from a new SetLanguageMenuCommand through args.Commands.Bake.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public class SetLanguageMenuButtonBlueprint :
        IPowerPointCommandHandlerBlueprint,
        IRibbonImageProvider,
        IRibbonKeytipProvider
    {
        public string Name
        {
            get { return "Set Language"; }
        }

        public AbstractIcons Icon
        {
            get { return AbstractIcons.EditLanguage; }
        }

        public string Screentip
        {
            get { return Name; }
        }

        public string Supertip
        {
            // No scope is passed to SetLanguageMenuCommand here, so "all slides" exists only as
            // tooltip text in this class.
            get { return "Set proofing language for all slides."; }
        }

        /// <summary>
        /// Among the language entries, only this button implements IRibbonKeytipProvider; the
        /// single-language blueprints have no keytip.
        /// </summary>
        public string Keytip
        {
            get { return "L"; }
        }

        public IStatefulCommandHandler CreateHandler(
            StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(
                new SetLanguageMenuCommand());
        }
    }
}
