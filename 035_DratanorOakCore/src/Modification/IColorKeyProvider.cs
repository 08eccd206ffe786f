using Dratanor.Library.Serializable.Collections;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Modification
{
    /// <summary>
    /// Supports adding and retrieving <see cref="IChartColorKey"/> instances.
    /// </summary>
    public interface IColorKeyProvider
    {
        IChartColorKey ColorKey { get; }

        /// <summary>
        /// Returns a provider rather than void, so implementations may hand back a new instance
        /// instead of changing this one.
        /// </summary>
        IColorKeyProvider WithColorKey(IChartColorKey colorKey);
    }
}
