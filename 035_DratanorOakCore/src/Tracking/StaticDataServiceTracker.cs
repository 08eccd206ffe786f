using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Tracking
{
	/// <summary>
	///   Tracker for <see cref="IDataService" /> that doesn't have external data or is considered synchronized.
	/// </summary>
	/// <typeparam name="TDataService"> The exact type of the tracked data service. </typeparam>
	public sealed class StaticDataServiceTracker<TDataService> : DataServiceTracker<TDataService>
		where TDataService : class, IDataService
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="StaticDataServiceTracker{TDataService}" /> class with
		///   a given data service.
		/// </summary>
		/// <param name="dataService"> The data service to track. </param>
		public StaticDataServiceTracker(TDataService dataService) : base(dataService) { }
	}
}
