using System.IO;
namespace Dratanor.Serialization;

/// <summary>
/// Creates the reader and writer of one encoding (binary or XML).
/// </summary>
public interface IIOFactory
{
    IReader CreateReader(Stream source, DeserializationBudget? budget = null);

    IWriter CreateWriter(Stream target);
}
