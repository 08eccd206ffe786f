using Dratanor.Dynamic.Settings;
using Dratanor.Library.Collections;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Dynamic
{
    /// <summary>
    /// This interface adds lookup by unique ID to an observable read-only collection. The Option
    /// constraint guarantees that every item has an ID.
    /// </summary>
    public interface IOptionProvider<TOption> : IReadOnlyObservableCollection<TOption>
        where TOption : Option
    {
        /// <summary>
        /// Finds an option with the specified unique identifier.
        /// </summary>
        /// <param name="id"> The unique identifier of the option to get. </param>
        /// <returns> The option with the given <paramref name="id"/>. </returns>
        TOption GetByID(Key id);
    }
}
