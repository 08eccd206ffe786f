/*
 * Offers a "Save render" ribbon entry with the image-settings icon. Each CreateHandler call wraps
 * a new SaveRenderTestDataFromProjectCommand through args.Commands.Bake. The class holds no
 * fields, so one instance can serve any number of CreateHandler calls.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class SaveRenderTestDataFromProjectBlueprint: IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider
    {
        public AbstractIcons Icon => AbstractIcons.ImageSettings;

        public string Name => "Save render";
        public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
        {
            return args.Commands.Bake(new SaveRenderTestDataFromProjectCommand());
        }
    }
}
