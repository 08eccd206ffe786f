using System;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Data
{
    /// <summary>
    /// Create new data from a document model.
    /// </summary>
    public interface IDataTransformationService
    {
        /// <summary>
        /// Null means no data-driven result was found for the key.
        /// </summary>
        public RawData<ContentCell>? BakeFromStructure(PageObjectKey pageObjectKey, Boolean clearFormulas = false);
    }
}
