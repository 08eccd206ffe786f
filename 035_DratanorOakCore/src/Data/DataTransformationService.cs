/*
 * Builds raw content-cell data for one page object. It looks up that object's data-driven result
 * by key, wraps the page object and its data in a chart or table tabular view, and converts that
 * view to raw data. A missing result yields null, and a page object that is neither a chart nor a
 * table throws NotSupportedException.
 */
using System;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Data
{
    public sealed class DataTransformationService : IDataTransformationService
    {
        private IResultInspector _resultInspector;

        public DataTransformationService(IResultInspector ResultInspector)
        {
            _resultInspector = ResultInspector;
        }

        public RawData<ContentCell>? BakeFromStructure(PageObjectKey pageObjectKey, Boolean clearFormulas = false)
        {
            IDataDrivenPageObjectResult? idddro = _resultInspector.FindPageObjectResult<IDataDrivenPageObjectResult>(pageObjectKey);

            if (idddro == null)
            {
                return null;
            }

            // The as-cast leaves this null when the data does not implement IReadableData, and
            // that null is passed on to the tabular view.
            var readableData = idddro.DataService.Data as IReadableData;

            ITabularData tabularStructure;

            switch (idddro.PageObject)
            {
                case ChartObject co:
                    tabularStructure = new ChartObjectTabular(co, readableData);
                    break;

                case TableObject to:
                    tabularStructure = new TableObjectTabular(to, readableData);
                    break;

                default:
                    throw new NotSupportedException();
            }

            return tabularStructure.ToRawData(clearFormulas);
        }
    }
}
