using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Serialization
{
    /// <summary>
    /// Supplies the serialization type model used for Oak types.
    /// </summary>
    public interface ITypeModelProvider
    {
        /// <summary>
        /// Gets the type model for Oak types.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        TypeModel Model { get; }
    }
}
