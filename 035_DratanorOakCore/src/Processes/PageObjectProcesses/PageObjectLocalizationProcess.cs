/*
 * Replaces a page object's whole localization with the LocalizationInfo given at construction, so
 * number, date, locale and language settings are all taken from it.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class PageObjectLocalizationProcess : IProcess<IPageObject, IPageObject>
{
    private readonly LocalizationInfo _localizationInfo;

    public PageObjectLocalizationProcess(LocalizationInfo localizationInfo)
    {
        _localizationInfo = localizationInfo;
    }

    public IPageObject Resolve(IPageObject input)
    {
        return input.WithLocalizationInfo(_localizationInfo);
    }
}
