/*
 * Exposes readable data as a single external sheet with an empty label; any other data gives null.
 */
using System.Collections.Generic;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;

namespace Dratanor.Oak.Core.CalcEngine;



public static class IDataBrokerExtensions
{
   public static IEnumerable<(string Label, ITabularData Data)>? ToExternalSheets(this IData data)
   {
      if (data is not IReadableData ds)
         return null;
      return [("", new TabularIDataWrapper(ds))];
   }
}
