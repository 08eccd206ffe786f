/*
 * Group key for SQL data-service connections, built from the connection string together with the
 * connection name.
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
    public record SqlDataServiceExternallyConnectedGroupKey(string connectionString, string connectionName) : IExternallyConnectedGroupKey
    {
        /// <summary>
        /// Both fields count, so the same connection string under two different names gives two
        /// unequal keys.
        /// </summary>
        public bool Equals(IExternallyConnectedGroupKey other) => this.Equals(other as SqlDataServiceExternallyConnectedGroupKey);
    }
}
