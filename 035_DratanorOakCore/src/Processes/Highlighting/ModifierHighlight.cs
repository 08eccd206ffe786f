/*
 * Builds a selector highlight on one page object that matches the syntax nodes a modifier acts on.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public static class ModifierHighlight
{
    public static IHighlight Create(IModifier modifier, PageObjectKey pageObjectKey)
    {
        var selector = GenerateSelector(modifier);
        return new SelectorHighlight(selector, pageObjectKey);
    }

    /// <summary>
    /// The selector depends on the modifier kind. A group with no children uses its core selector.
    /// A group with children needs its core selector and any child's selector: children A and B
    /// give All(group, Any(A, B)), with each child resolved recursively. Graphics producers match
    /// the nodes produced under the modifier's key. A modifier whose ActiveDomains is exactly Text
    /// uses its core selector; any other uses its full selector.
    /// </summary>
    private static ISyntaxNodeSelector GenerateSelector(IModifier modifier)
    {
        if (modifier is ModifierGroup group)
        {
            var groupSelector = group.ModifierCore.GetCoreSelector();

            if (group.Modifiers.Length == 0)
            {
                return groupSelector;
            }

            return group.Modifiers.Select(GenerateSelector)
                .Pipe(AnySelector.Create)
                .Pipe(x => new AllSelector([ groupSelector, x ]));
        }

        if (modifier is IModifierGraphicsProducer)
        {
            return new ProducedBySelector(new ModifierContextOwner(modifier.ModifierCore.Key));
        }

        var core = modifier.ModifierCore;

        if (core.ActiveDomains == FilterDomain.Text)
        {
            return core.GetCoreSelector();
        }

        return core.GetSelector();
    }
}
