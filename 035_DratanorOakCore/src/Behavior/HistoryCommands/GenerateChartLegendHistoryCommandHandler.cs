using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Upgrades;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	/// <summary>
	/// Generates a legend for one plot definition. It runs a GenerateChartLegendProcess built from
	/// the command's plot definition key, the injected page object upgrader and the configuration.
	/// The history context and the plain command context both get the same process. Neither
	/// constructor argument is null-checked, so whatever is injected is passed straight into each
	/// process.
	/// </summary>
	public sealed class GenerateChartLegendHistoryCommandHandler : IHistoryCommandHandler<GenerateChartLegendHistoryCommand>, ICommandHandler<GenerateChartLegendHistoryCommand, ICommandContext>
	{
		private readonly Configuration.IConfiguration _configuration;
		private readonly IPageObjectUpgrader _pageObjectUpgrader;

		public GenerateChartLegendHistoryCommandHandler(IPageObjectUpgrader pageObjectUpgrader, Configuration.IConfiguration configuration)
		{
			_pageObjectUpgrader = pageObjectUpgrader;
			_configuration = configuration;
		}

		public void Execute(GenerateChartLegendHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new GenerateChartLegendProcess(command.PlotDefinitionKey, _pageObjectUpgrader, _configuration));
		}

		public void Execute(GenerateChartLegendHistoryCommand command, ICommandContext ctx) =>
			ctx.Run(new GenerateChartLegendProcess(command.PlotDefinitionKey, _pageObjectUpgrader, _configuration));
	}
}
