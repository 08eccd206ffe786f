/*
 * Removes the given columns or rows from a data service's data, depending on the direction chosen
 * at construction. Resolve dispatches on the concrete service type to a matching helper. Each
 * helper applies the removal to the service's data and returns the result of that service's
 * WithData. Only the four service types handled in Resolve are supported; any other type raises
 * NotSupportedException.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses
{
	public sealed class RemoveDimensionsProcess : IProcess<IDataService, IDataService>
	{
		private readonly ImmutableArray<DataDimensionKey> _dataKeys;
		private readonly DimensionDirection _direction;

		public RemoveDimensionsProcess(ImmutableArray<DataDimensionKey> dimensionKey, DimensionDirection direction)
		{
			// The key array is kept as given, and all its keys go into a single removal call.
			_dataKeys=dimensionKey;
			_direction=direction;
		}

		private EmbeddedDataService RemoveDataKeyCore(EmbeddedDataService service)
		{
			var oldData=service.Data;

			// Any direction other than Column removes rows.
			var newData=_direction==DimensionDirection.Column ?
				oldData.WithRemovedColumns(_dataKeys) :
				oldData.WithRemovedRows(_dataKeys);

			return service.WithData(newData);
		}

		private ExcelDataService RemoveDataKeyCore(ExcelDataService service)
		{
			var oldData=service.Data;

			var newData=_direction==DimensionDirection.Column ?
				oldData.WithRemovedColumns(_dataKeys) :
				oldData.WithRemovedRows(_dataKeys);

			return service.WithData(newData);
		}

		private RandomDataService RemoveDataKeyCore(RandomDataService service)
		{
			var oldData=service.Data;

			var newData=_direction==DimensionDirection.Column ?
				oldData.WithRemovedColumns(_dataKeys) :
				oldData.WithRemovedRows(_dataKeys);

			return service.WithData(newData);
		}

		private StaticDataService RemoveDataKeyCore(StaticDataService service)
		{
			var oldData=service.Data;

			var newData=_direction==DimensionDirection.Column ?
				oldData.WithRemovedColumns(_dataKeys) :
				oldData.WithRemovedRows(_dataKeys);

			return service.WithData(newData);
		}

		/// <summary>
		/// Each case replaces input with the service returned by its helper, and that result is
		/// what Resolve returns.
		/// </summary>
		public IDataService Resolve(IDataService input)
		{
			switch(input)
			{
				case ExcelDataService excelDataService:
					input=RemoveDataKeyCore(excelDataService);
					break;
				case EmbeddedDataService embeddedDataService:
					input=RemoveDataKeyCore(embeddedDataService);
					break;
				case RandomDataService randomDataService:
					input=RemoveDataKeyCore(randomDataService);
					break;
				case StaticDataService staticDataService:
					input=RemoveDataKeyCore(staticDataService);
					break;
				default:
					// A null input matches no case and also lands here, where calling GetType on
					// it throws a NullReferenceException instead.
					throw new NotSupportedException($"Unsupported service type: [{input.GetType()}]");
			}

			return input;
		}
	}
}
