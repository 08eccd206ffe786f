/*
 * Read-only description of a blueprint, with its editable property definitions inherited from
 * IPropertyProvider.
 */
using System;
using Dratanor.Library.Meta;

namespace Dratanor.Dynamic.Activation
{
    public interface IBlueprintMetaData : IPropertyProvider
    {
        string Category { get; }
        string Description { get; }
        Guid Guid { get; }
        AbstractIcons Icon { get; }
        bool IsSystemOwned { get; }
        string Name { get; }
    }
}
