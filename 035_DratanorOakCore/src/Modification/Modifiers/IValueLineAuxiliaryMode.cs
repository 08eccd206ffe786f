/*
 * Equatable mode object whose only member in this contract yields a data pointer.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IValueLineAuxiliaryMode : IEquatable<IValueLineAuxiliaryMode>
{
    IDataPointer GetDataPointer();
}
