/*
 * Holds a fixed display name and icon for a data service; the constructor rejects a null name.
 */
using System;

using Dratanor.Library.Meta;

namespace Dratanor.Data.DataServices;

public sealed class DataServiceMetaData
{
    public DataServiceMetaData(string name, AbstractIcons icon)
    {
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Icon = icon;
    }

    public AbstractIcons Icon { get; }

    public string Name { get; }
}
