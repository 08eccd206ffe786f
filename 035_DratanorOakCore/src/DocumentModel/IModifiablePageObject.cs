using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// A page object that carries modifiers and tags.
/// </summary>
public interface IModifiablePageObject : IPageObject
{
    ModifierCollection Modifiers { get; }

    TagCollection TagCollection { get; }

    IModifiablePageObject WithModifiers(ModifierCollection modifiers);

    IModifiablePageObject WithTagCollection(TagCollection tagCollection);
}
