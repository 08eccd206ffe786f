using System;

namespace Dratanor.Dynamic.Activation
{
    /// <summary>
    /// Gives back the registered blueprint metadata for an identifier, so loading reuses it.
    /// </summary>
    public interface IBlueprintMetaDataFactory
    {
        BlueprintMetaData GetByGuid(Guid guid);
    }
}
