/*
 * Adds a fixed set of custom color schemes to a project's resources on each visit, and returns the
 * project rebuilt with the extended resource collection.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Theming;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    public class AddColorSchemesProcess : ProjectVisitorProcess
    {
        private readonly ImmutableArray<CustomColorScheme> _newSchemes;

        public AddColorSchemesProcess(ImmutableArray<CustomColorScheme> newSchemes)
        {
            _newSchemes = newSchemes;
        }
        protected override DocumentModel.Project VisitProject(DocumentModel.Project project)
            => project.Resources.AddResources(_newSchemes).Pipe(project.WithResources);
    }
}
