/*
 * Pastes clipboard contents as a new table. The command carries the style to apply and the embed
 * state that is handed to the data service factory. The handler asks the factory for a data
 * service built from the clipboard, reading numbers in their formatted form. When one is produced,
 * a table object is created against that service's key. Custom grid preferences and then the style
 * are applied to it, and it is placed together with the service through a single place command run
 * on the context.
 */
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Reading.Excel;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Services;
using System;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class CreateTableFromClipboardCommand
	{
		public CreateTableFromClipboardCommand(ITableObjectStyle tableObjectStyle, DataServiceEmbedState dataServiceEmbedState)
		{
			TableObjectStyle = tableObjectStyle ?? throw new ArgumentNullException(nameof(tableObjectStyle));
			DataServiceEmbedState = dataServiceEmbedState;
		}

		public DataServiceEmbedState DataServiceEmbedState { get; }
		public ITableObjectStyle TableObjectStyle { get; }
	}

	[Analytics.TrackMetric("0d873369-beb3-4f5f-817e-3e1b31c4f6d9"), VisualizeProgress]
	public sealed class CreateTableFromClipboardCommandHandler : ICommandHandler<CreateTableFromClipboardCommand, ICommandContext>
	{
		private readonly IDataServiceFactory _dataServiceFactory;
		private readonly IUniqueCloner<IPageObject> _pageObjectUniqueCloner;
		private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;
		private readonly IVisualGridPreferencesApplicator _visualGridPreferencesApplicator;

		public CreateTableFromClipboardCommandHandler(IDataServiceFactory dataServiceFactory, IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator, IUniqueCloner<IPageObject> pageObjectUniqueCloner, IVisualGridPreferencesApplicator visualGridPreferencesApplicator)
		{
			_dataServiceFactory = dataServiceFactory ?? throw new ArgumentNullException(nameof(dataServiceFactory));
			_pageObjectKeyGenerator = pageObjectKeyGenerator ?? throw new ArgumentNullException(nameof(pageObjectKeyGenerator));
			_pageObjectUniqueCloner = pageObjectUniqueCloner ?? throw new ArgumentNullException(nameof(pageObjectUniqueCloner));
			_visualGridPreferencesApplicator = visualGridPreferencesApplicator ?? throw new ArgumentNullException(nameof(visualGridPreferencesApplicator));
		}

		public void Execute(CreateTableFromClipboardCommand command, ICommandContext ctx)
		{
			var result = _dataServiceFactory.CreateFromClipboard(command.DataServiceEmbedState, NumberFormatReading.Formatted);
			// An empty factory result ends the command at once: no page object key is drawn and
			// nothing is placed.
			if (result.HasValue == false)
			{
				return;
			}

			var pageObjectKey = _pageObjectKeyGenerator.GetNext();

			//Creating table
			var tableObject = TableObject.Create(pageObjectKey).WithDataSourceKey(result.Value.Key);
			tableObject = _visualGridPreferencesApplicator.ApplyCustomPreferences(tableObject);
			// The style is applied after the grid preferences, so it works on the already adjusted
			// table. It receives the service data only when that data is IReadableData; otherwise
			// the as-cast passes null.
			tableObject = command.TableObjectStyle.ApplyStyle(tableObject, result.Value.Data as IReadableData);

			// The finished table goes through the unique cloner before placement, and the place
			// command receives the whole optional result rather than its unwrapped value.
			var cmd2 = new PlacePageObjectCommand(_pageObjectUniqueCloner.Clone(tableObject), result);
			ctx.Execute(cmd2);
		}
	}
}
