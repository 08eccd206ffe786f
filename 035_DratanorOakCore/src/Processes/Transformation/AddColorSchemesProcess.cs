/*
 * Merges custom color schemes into the project's group named "Custom schemes" and returns the
 * project with the updated group list. The group's existing schemes stay first. After them come
 * the new schemes whose keys are not already present, in their given order. If no such group
 * exists, one is created and placed at the front.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.Transformation
{
    public class AddColorSchemesProcess : ProjectVisitorProcess
    {
        private readonly ImmutableArray<CustomColorScheme> _newSchemes;
        public AddColorSchemesProcess(ImmutableArray<CustomColorScheme> newSchemes)
        {
            _newSchemes = newSchemes;
        }
        protected override Project VisitProject(Project project)
        {
            ImmutableArray<ColorSchemeGroup> existingColorSchemes = project.ColorSchemes;
            // The group is matched by its exact name, and only the first match is used.
            ColorSchemeGroup existingCustomSchemeGroup =
                existingColorSchemes.Where(g => g.Name.Equals("Custom schemes")).FirstOrDefault();

            ImmutableArray<IColorScheme>.Builder allSchemes = ImmutableArray.CreateBuilder<IColorScheme>();
            if (existingCustomSchemeGroup != null)
            {
                allSchemes.AddRange(existingCustomSchemeGroup.ColorSchemes);
            }

            foreach (CustomColorScheme scheme in _newSchemes)
            {
                // Keys are checked against both existing schemes and those added earlier in this
                // loop, so of two new schemes with the same key only the first is kept.
                if (!allSchemes.Any(x => x.Key.Equals(scheme.Key)))
                {
                    allSchemes.Add(scheme);
                }
            }

            ColorSchemeGroup newCustomColorSchemeGroup =
                new ColorSchemeGroup("Custom schemes", allSchemes.ToImmutableArray());
            if (existingCustomSchemeGroup == null)
            {
                // A newly created group is inserted at index 0, ahead of all other groups.
                existingColorSchemes = existingColorSchemes.Insert(0, newCustomColorSchemeGroup);
            }
            else
            {
                // Replace swaps the old group for the new one in place, so the group keeps its
                // position in the list.
                existingColorSchemes = existingColorSchemes.Replace(existingCustomSchemeGroup, newCustomColorSchemeGroup);
            }

            return project.WithColorSchemes(existingColorSchemes);
        }
    }
}
