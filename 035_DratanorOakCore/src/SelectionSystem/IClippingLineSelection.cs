/*
 * Clipping line selection, identified only by a value axis key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IClippingLineSelection
{
    ValueAxisKey ValueAxisKey { get; }
}
