/*
 * Lets a type expose a single read-only string through Info.
 */
namespace Dratanor.Library.Serializable.Meta
{
    public interface IHaveInfo
    {
        string Info { get; }
    }
}
