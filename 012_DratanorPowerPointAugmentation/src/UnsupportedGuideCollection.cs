/*
 * A guide collection that is always empty: Count is zero, enumeration yields nothing, and Added
 * and Removed complete without emitting.
 */
using Dratanor.Events;
using Dratanor.PowerPoint;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class UnsupportedGuideCollection : IGuideCollection
    {
        #region IGuideCollection Implementation

        /// <summary>
        /// Observable.Empty completes as soon as it is subscribed, so subscribers get only
        /// completion.
        /// </summary>
        public IObservable<IGuide> Added => Observable.Empty<IGuide>();
        public int Count => 0;
        public IObservable<IGuide> Removed => Observable.Empty<IGuide>();

        #endregion IGuideCollection Implementation

        #region IEnumerable Implementation

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
        public IEnumerator<IGuide> GetEnumerator() => Enumerable.Empty<IGuide>().GetEnumerator();

        #endregion IEnumerable Implementation
    }
}
