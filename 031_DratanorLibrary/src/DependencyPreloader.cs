/*
 * Base for preloaders: a subclass's Load calls Load<T> once per type, and each call evaluates
 * typeof(T).
 */
using System;

namespace Dratanor.Library
{
    public abstract class DependencyPreloader : IDependencyPreloader
    {
        public abstract void Load();

        protected void Load<T>()
        {
            GC.KeepAlive(typeof(T));
        }
    }
}
