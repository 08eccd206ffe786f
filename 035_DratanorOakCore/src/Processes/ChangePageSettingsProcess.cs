using Dratanor.Oak.Core.DocumentModel;
namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Gives a page the settings (size, theme colours, fonts) read from its slide.
/// </summary>
public sealed class ChangePageSettingsProcess : IProcess<Page, Page>
{
    private readonly PageSettings _pageSettings;

    public ChangePageSettingsProcess(PageSettings pageSettings)
    {
        _pageSettings = pageSettings ?? throw new ArgumentNullException(nameof(pageSettings));
    }

    public Page Resolve(Page input) => input.WithSettings(_pageSettings);
}
