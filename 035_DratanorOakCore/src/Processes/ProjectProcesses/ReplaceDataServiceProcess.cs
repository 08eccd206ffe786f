using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses
{
	/// <summary>
	///   Process that replaces a data service with the same key as <see cref="_dataService" />.
	/// </summary>
	public sealed class ReplaceDataServiceProcess : ProjectVisitorProcess
	{
		private readonly IDataService _dataService;

		/// <summary>
		///   Initializes a new instance of the <see cref="ReplaceDataServiceProcess" /> class with the data service to replace with.
		/// </summary>
		/// <param name="dataService"> The data service to replace. </param>
		public ReplaceDataServiceProcess(IDataService dataService)
		{
			_dataService = dataService;
		}

		protected override IDataService VisitDataService(IDataService dataService)
		{
			// Every service with a matching key is replaced; all others pass through unchanged.
			return dataService.Key != _dataService.Key ? dataService : _dataService;
		}
	}
}
