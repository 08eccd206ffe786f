/*
 * Collection of activators that can be enumerated, counted and extended. Each activator is indexed
 * by the activatee type it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Dynamic.Activation
{
    public interface IBlueprintLibrary<TActivator, TActivatee> : IEnumerable<TActivator>
        where TActivator : class, IActivator<TActivatee> where TActivatee : class
    {
        int Count { get; }
        TActivator this[Type key] { get; }

        void Add(TActivator activator);
    }
}
