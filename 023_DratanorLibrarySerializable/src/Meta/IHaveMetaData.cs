/*
 * Lets a type expose its IMetaData through one read-only property.
 */
namespace Dratanor.Library.Serializable.Meta
{
    public interface IHaveMetaData
    {
        IMetaData MetaData { get; }
    }
}
