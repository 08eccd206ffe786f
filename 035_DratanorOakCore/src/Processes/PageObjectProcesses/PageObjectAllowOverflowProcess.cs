/*
 * Sets whether an overflowable page object may overflow, using the flag fixed at construction and
 * returning the object built by WithAllowOverflow.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public class PageObjectAllowOverflowProcess : IProcess<IOverflowablePageObject, IOverflowablePageObject>
{
	private readonly bool _allowOverflow;

	public PageObjectAllowOverflowProcess(bool allowOverflow)
	{
		_allowOverflow = allowOverflow;
	}

	public IOverflowablePageObject Resolve(IOverflowablePageObject input)
	{
		return input.WithAllowOverflow(_allowOverflow);
	}
}
