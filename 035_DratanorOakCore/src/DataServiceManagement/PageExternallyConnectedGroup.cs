/*
 * Groups the connected items that belong to one page and exposes their combined exceptions and
 * states as observables, keyed by the page. The reactive members work the same way as in the
 * connection-based group: each property access builds a new pipeline that recombines the items'
 * streams with CombineLatest.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Library;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Library.Extensions;
using Dratanor.Data;
using Dratanor.Data.DataServices;
using Grunt.Api.Models;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.DataServiceManagement
{    
    public class PageExternallyConnectedGroup
        : IExternallyConnectedGroup
    {
        public PageExternallyConnectedGroup(PageKey pageKey, FunctionalList<IExternallyConnectedItem> items)
        {
            this.PageKey = pageKey;
            this.Items = items;
            // The key is derived from the page key, so two groups for the same page produce equal
            // keys.
            this.Key = new PageExternallyConnectedGroupKey(pageKey);
        }

        public DateTime? DataTimeStamp { get; }

        /// <summary>
        /// Joins every item's current exception list into one list on each update.
        /// </summary>
        public IObservable<FunctionalList<Exception>> Exceptions
        {
            get
            {
                return
                     (from states
                      in this.Items.Select(x => x.Exceptions).CombineLatest()
                      select states.SelectMany(x => x).ToFunctionalList()
                     );
            }
        }

        public FunctionalList<IExternallyConnectedItem> Items { get; }

        public IExternallyConnectedGroupKey Key { get; }

        public IObservable<DataConnectionState> State
        {
            get
            {
                return
                    from states
                    in this.Items.Select(x => x.State).CombineLatest()
                    select states.MergeStates();
            }
        }

        /// <summary>
        /// Emits the per-item states in the order of Items, while State merges them into one.
        /// </summary>
        public IObservable<FunctionalList<DataConnectionState>> States
        {
            get
            {
                return
                    from states
                    in this.Items.Select(x => x.State).CombineLatest()
                    select states.ToFunctionalList();
            }
        }

        public PageKey PageKey { get; }

    }
}
