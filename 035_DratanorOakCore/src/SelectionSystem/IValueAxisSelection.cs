/*
 * Selection identified by a value axis key alone.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IValueAxisSelection
{
    ValueAxisKey ValueAxisKey { get; }
}
