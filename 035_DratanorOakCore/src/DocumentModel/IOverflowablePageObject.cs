namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// A page object whose content may run outside its bounds when allowed.
/// </summary>
public interface IOverflowablePageObject : IPageObject
{
    bool AllowOverflow { get; }

    IOverflowablePageObject WithAllowOverflow(bool allowOverflow);
}
