/*
 * Marks an object that carries an IDataPointer to its data.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface  IDataContainer
{
    IDataPointer DataPointer { get; }
}
