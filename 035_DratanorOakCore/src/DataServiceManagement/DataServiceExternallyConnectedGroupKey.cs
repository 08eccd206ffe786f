/*
 * Group key for connections identified by a data-service key, compared by that key's value through
 * record equality.
 */
using System;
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
    public record DataServiceExternallyConnectedGroupKey(DataServiceKey DataServiceKey) : IExternallyConnectedGroupKey
    {
        /// <summary>
        /// Any other key kind becomes null after the cast, so it never equals this one.
        /// </summary>
        public bool Equals(IExternallyConnectedGroupKey other) => this.Equals(other as DataServiceExternallyConnectedGroupKey);
    }
}
