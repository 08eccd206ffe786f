/*
 * Attachable item that exposes a dimension direction and lets callers replace it.
 */
using Dratanor.Library.Serializable.Collections;

namespace Dratanor.Oak.Core.Tables {
    public interface IDirectionAware : IAttachable {
        DimensionDirection Direction { get; }
        void SetDirection(DimensionDirection direction);
    }
}
