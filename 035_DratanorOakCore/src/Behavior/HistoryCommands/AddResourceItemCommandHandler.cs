/*
 * Adds a resource item to the project's resources by visiting only the project. The rebuilt
 * resource collection is set back through WithResources.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddResourceItemCommandHandler : IHistoryCommandHandler<AddResourceItemCommand>
    {
        public void Execute(AddResourceItemCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.ResourceItem));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly IResourceItem _resourceItem;

            public Process(IResourceItem resourceItem)
            {
                _resourceItem = resourceItem;
            }

            protected override Project VisitProject(Project project)
            {
                // No existence check is made here, unlike the data-service handler. Duplicate
                // handling is left to AddResource.
                var resources = project.Resources.AddResource(_resourceItem);
                return project.WithResources(resources);
            }
        }
    }
}
