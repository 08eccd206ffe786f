/*
 * Carries one page object and rejects null at construction, so PageObject is never null.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

public class SelectPageObjectCommand(IPageObject pageObject)
{
	public IPageObject PageObject { get; } = pageObject
		?? throw new ArgumentNullException(nameof(pageObject));
}
