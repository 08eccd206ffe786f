/*
 * Groups the connected items that share one external connection and exposes their combined
 * exceptions and connection states as observables. The constructor picks a key type that matches
 * the connection's concrete type, so groups can be matched by key. Every observable property
 * recombines the items' own streams with CombineLatest, which waits until each item has emitted
 * before it produces a value.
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
    public class ExternalConnectionGroup
        : IExternallyConnectedGroup
    {
        public ExternalConnectionGroup(IExternalConnection externalConnection, FunctionalList<IExternallyConnectedItem> items)
        {
            this.ExternalConnection = externalConnection;
            this.Items = items;
            // Unknown connection types throw NotSupportedException, so a new connection record
            // needs its own case and key type here.
            Key = externalConnection switch
            {
                DataServiceExternalConnection item => new DataServiceExternallyConnectedGroupKey(item.DataServiceKey),
                DataServiceExternalFileConnection item => new DataServiceExternallyConnectedFileGroupKey(item.FilePath),
                SqlDataServiceExternalConnection item => new SqlDataServiceExternallyConnectedGroupKey(item.connectionString, item.connectionName),
                TemplateExternalConnection item => new TemplateExternallyConnectedGroupKey(item.TemplateCollectionId),
                _ => throw new NotSupportedException()
            };
        }

        public DateTime? DataTimeStamp { get; }

        /// <summary>
        /// Flattens each item's latest exception list into one list; if the items report two
        /// exceptions and zero exceptions, the result holds two.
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

        public IExternalConnection ExternalConnection { get; }

        public FunctionalList<IExternallyConnectedItem> Items { get; }

        public IExternallyConnectedGroupKey Key { get; }

        /// <summary>
        /// Reduces the latest state of each item to a single state through MergeStates.
        /// </summary>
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
        /// Unlike State, this keeps one latest state per item, in the order of Items.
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
    }
}
