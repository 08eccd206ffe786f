/*
 * Creates the binary encoder and decoder for a stream. A null budget gives a plain BinaryReader,
 * and any budget gives a BoundedBinaryReader built with that budget.
 */
using System.IO;
namespace Dratanor.Serialization
{
    /// <summary>
    /// Create I/O target and source for binary encoding.
    /// </summary>
    /// <seealso cref="IIOFactory" />
    public sealed class BinarySerializationIOFactory : IIOFactory
    {
        /// <summary>
        /// Creates a base reader for the given source.
        /// </summary>
        /// <param name="source">Input stream.</param>
        /// <param name="budget">The optional budget limiting the deserialization.</param>
        /// <returns>An instance for given source.</returns>
        public IReader CreateReader(Stream source, DeserializationBudget? budget = null) => budget is null
            ? new BinaryReader(source)
            : new BoundedBinaryReader(source, budget);

        /// <summary>
        /// Creates a base writer for the given target.
        /// </summary>
        /// <param name="target">Output stream.</param>
        /// <returns>An instance for given target.</returns>
        public IWriter CreateWriter(Stream target)
        {
            // Writers take no budget; every call builds a new BinaryWriter, and the factory itself
            // holds no state.
            return new BinaryWriter(target);
        }
    }
}
