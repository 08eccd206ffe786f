/*
 * Registry of activators keyed by the type each one creates, with a second lookup by blueprint
 * GUID. Entries go into a LookupList whose key selector is ActivateeType. CreateInstance<T> uses
 * typeof(T) as that key, so T must be exactly the registered activatee type, not a base type of
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Serialization;

namespace Dratanor.Dynamic.Activation
{
    public class BlueprintLibrary<TActivator, TActivatee> : IBlueprintLibrary<TActivator, TActivatee>, ILookupByGuid<TActivator>, IActivateeFactory<TActivatee>
        where TActivator : class, IActivator<TActivatee> where TActivatee : class
    {
        private readonly LookupList<Type, TActivator> _itemsSource;

        public BlueprintLibrary()
        {
            _itemsSource = new LookupList<Type, TActivator>((t) => t.ActivateeType);
        }

        public BlueprintLibrary(IEnumerable<TActivator> initialCollection) : this()
        {

            foreach (var activator in initialCollection)
            {
                _itemsSource.Add(activator);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count => _itemsSource.Count;

        public TActivator this[Type key] => _itemsSource.GetByKey(key);

        public void Add(TActivator activator)
        {
            _itemsSource.Add(activator);
        }

        public bool ContainsGuid(Guid guid)
        {
            // Scans every activator in turn; returns false for a GUID no activator has.
            return _itemsSource.Any(i => i.MetaData.Guid == guid);
        }

        public T CreateInstance<T>() where T : TActivatee
        {
            // The default activator creates ActivateeType, which here is T, so the cast holds
            // unless CreateInstanceCore is overridden to return another type.
            return (T)this[typeof(T)].CreateInstance();
        }

        public TActivator GetByGuid(Guid guid)
        {
            // Single throws when no activator or more than one has this GUID; check ContainsGuid
            // first when the GUID may be absent.
            return _itemsSource.Single(i => i.MetaData.Guid == guid);
        }

        public IEnumerator<TActivator> GetEnumerator()
        {
            return _itemsSource.GetEnumerator();
        }
    }
}
