/*
 * Declares one read-only double property, DataPoint, that implementers must supply.
 */
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public interface IDataPointProvider
    {
        double DataPoint { get; }
    }
}
