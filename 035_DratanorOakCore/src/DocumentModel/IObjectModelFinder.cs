/*
 * Looks up plot definitions, their references and value axis settings by key, and lists the data
 * services in use. Single lookups return Maybe, references come as a sequence, and data services
 * come as an immutable array.
 */
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.DocumentModel
{
    public interface IObjectModelFinder
	{
		Maybe<FindResult<IPlotDefinition>> FindPlotDefinition(
            PlotDefinitionKey plotDefinitionKey);
		IEnumerable<FindResult<IPlotDefinitionReference>> FindPlotDefinitionReferences(
            PlotDefinitionKey key);
	    Maybe<FindResult<ValueAxisSettings>> FindValueAxisSettings(ValueAxisKey key);
	    ImmutableArray<IDataService> GetDataServicesInUse();
	}
}
