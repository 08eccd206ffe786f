/*
 * Exposes two IO factories, one for communication and one for page object duplication.
 */
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.Serialization;

public interface IIOFactorySelector
{
    IIOFactory Communication { get; }
    IIOFactory PageObjectDuplication { get; }
}
