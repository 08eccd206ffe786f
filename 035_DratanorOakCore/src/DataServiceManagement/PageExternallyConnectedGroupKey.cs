/*
 * Group key that identifies a page; it equals another key only when both wrap equal page keys.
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
    public record PageExternallyConnectedGroupKey(PageKey PageKey) : IExternallyConnectedGroupKey
    {
        /// <summary>
        /// Keys of other kinds become null after the cast and compare unequal.
        /// </summary>
        public bool Equals(IExternallyConnectedGroupKey other) => this.Equals(other as PageExternallyConnectedGroupKey);
    }
}
