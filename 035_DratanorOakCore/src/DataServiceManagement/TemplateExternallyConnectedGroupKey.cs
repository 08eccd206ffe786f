/*
 * Group key for template connections, compared by the template collection identifier string.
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
    public record TemplateExternallyConnectedGroupKey(string TemplateCollectionId) : IExternallyConnectedGroupKey
    {
        /// <summary>
        /// Identifiers match by ordinal string equality; any other key type becomes null after the
        /// cast and compares unequal.
        /// </summary>
        public bool Equals(IExternallyConnectedGroupKey other) => this.Equals(other as TemplateExternallyConnectedGroupKey);
    }
}
