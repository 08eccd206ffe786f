/*
 * An expandable host that deletes activatees and exposes them as a rich collection; TActivatee
 * must be a reference type.
 */
using Dratanor.Library.Serializable.Collections;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IActivateeHost<TActivatee> : IExpandableHost
        where TActivatee : class
    {
        void Delete(TActivatee activatee);

        IRichCollection<TActivatee> GetCollection();
    }
}
