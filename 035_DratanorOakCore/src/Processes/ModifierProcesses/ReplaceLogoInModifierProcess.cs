/*
 * Points a named condition of one logo modifier at an image resource and makes sure that resource
 * is in the project. The visitor rewrites only the LogoModifier whose key matches and sets a flag
 * when it does. The resource merge runs after the visit and only when that flag was set, so a
 * missing modifier leaves the project's resources untouched.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

public sealed class ReplaceLogoInModifierProcess : IProcess<Project, Project>
{
    private readonly ModifierKey _modifierKey;
    private string _name;
    private IResourceItem _resourceItem;

    public ReplaceLogoInModifierProcess(ModifierKey modifierKey, string name, IResourceItem resourceItem)
    {
        _modifierKey = modifierKey;
        _name = name;
        _resourceItem = resourceItem;
    }

    public Project Resolve(Project project)
    {
        bool isAdded = false;

        project = project.VisitModifier((LogoModifier modifier) =>
        {
            if (modifier.GetKey() != _modifierKey)
            {
                return modifier;
            }

            isAdded = true;

            // Takes the first condition whose criteria is a string criterion with text equal to
            // the name, whatever its comparison operator; C# string equality makes this an ordinal
            // match.
            var calculatedValueCondition = modifier.CalculatedValue.Conditions.Where(x => x.Criteria is CalculatedValueCriteriaString f && f.Text == _name).FirstOrDefault();

            if (calculatedValueCondition == null)
            {
                // When nothing matches, a new condition with a fresh unique key is appended; its
                // value is an image container for the resource key, and its criterion is an Equals
                // test on the name.
                var newCondition = CalculatedValueCondition<CalculatedValueImageContainer>.Create(CalculatedValueConditionKey.CreateUnique(), new CalculatedValueImageContainer(_resourceItem.Key), new CalculatedValueCriteriaString(StringComparisonOperator.Equals, _name));

                modifier = modifier.CalculatedValue.Conditions.Add(newCondition)
                    .Pipe(modifier.CalculatedValue.WithConditions)
                    .Pipe(modifier.WithCalculatedValue);
            }
            else
            {
                // When a condition matches, only its value is swapped through WithValue, and the
                // result takes the old condition's place in the list.
                var newCondition = calculatedValueCondition.WithValue(new CalculatedValueImageContainer(_resourceItem.Key));

                modifier = modifier.CalculatedValue.Conditions.Replace(calculatedValueCondition, newCondition)
                    .Pipe(modifier.CalculatedValue.WithConditions)
                    .Pipe(modifier.WithCalculatedValue);
            }

            return modifier;
        });

        if (!isAdded)
        {
            return project;
        }

        // Merges the resource item into the project, so the image key the condition refers to has
        // a resource behind it.
        var process = new MergeMissingResourcesProcess([_resourceItem]);
        project = process.Resolve(project);

        return project;
    }

    private sealed record LogoResources(ImmutableArray<IResourceItem> Resources, IEnumerable<CalculatedValueCondition<CalculatedValueImageContainer>> Conditions);
}
