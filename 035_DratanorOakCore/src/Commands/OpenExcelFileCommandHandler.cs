/*
 * Opens an Excel workbook when an OpenExcelFileCommand arrives. The handler takes the command's
 * FilePath and gives it unchanged to the injected workbook open service. It adds no validation or
 * error handling, so any failure comes from that service.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataImport;

namespace Dratanor.Oak.Core.Commands;

public sealed class OpenExcelFileCommandHandler : ICommandHandler<OpenExcelFileCommand, ICommandContext>
{
	private readonly IExcelWorkbookOpenService _excelWorkbookOpenService;

	public OpenExcelFileCommandHandler(IExcelWorkbookOpenService excelWorkbookOpenService)
	{
		_excelWorkbookOpenService = excelWorkbookOpenService;
	}

	public void Execute(OpenExcelFileCommand command, ICommandContext commandContext)
	{
		_excelWorkbookOpenService.Open(command.FilePath);
	}
}
