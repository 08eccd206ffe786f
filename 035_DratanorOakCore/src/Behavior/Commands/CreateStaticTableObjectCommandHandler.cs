/*
 * Creates a new table page object backed by a small static data set. Execute reads the static
 * data, wraps it as embedded data that prefers one row and one column, and registers it as a
 * static data service under a freshly generated key. It then binds a new table object to that
 * service's key, and both go to the context together as one place command.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System;
using static Dratanor.Oak.Core.DocumentModel.PageObjectExtensions;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	[Analytics.TrackMetric("dd23f126-8da5-4a6e-90ac-8fababf1ed76"), VisualizeProgress]
	public sealed class CreateStaticTableObjectCommandHandler : ICommandHandler<CreateStaticTableObjectCommand, ICommandContext>
	{
		private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;
		private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;

		public CreateStaticTableObjectCommandHandler(IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator, IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator)
		{
			_pageObjectKeyGenerator = pageObjectKeyGenerator ?? throw new ArgumentNullException(nameof(pageObjectKeyGenerator));
			_dataServiceKeyGenerator = dataServiceKeyGenerator ?? throw new ArgumentNullException(nameof(dataServiceKeyGenerator));
		}

		public void Execute(CreateStaticTableObjectCommand command, ICommandContext ctx)
		{
			var data = new EmbeddedData(
				StaticDataReader.Instance.Read().ToDenseDataStorage(),
				preferedRowCount: 1,
				preferedColumnCount: 1);

			// Each execution draws one new key from each generator, so repeated runs yield
			// distinct services and tables.
			var dataServiceKey = _dataServiceKeyGenerator.GetNext();
			var pageObjectKey = _pageObjectKeyGenerator.GetNext();

			var staticDataService = StaticDataService.Create(dataServiceKey, data);
			var tableObject = TableObject.Create(pageObjectKey).WithDataSourceKey(staticDataService.Key);
			var cmd2 = new PlacePageObjectCommand(tableObject, staticDataService);
			ctx.Execute(cmd2);
		}
	}
}
