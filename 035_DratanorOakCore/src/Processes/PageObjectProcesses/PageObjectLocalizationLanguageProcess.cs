/*
 * Changes only the language of a page object's localization. A new LocalizationInfo keeps the
 * input's number format, date format and locale, swaps in the language given at construction, and
 * is then set on the object.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class PageObjectLocalizationLanguageProcess : IProcess<IPageObject, IPageObject>
{
    private readonly string _language;

    public PageObjectLocalizationLanguageProcess(string language)
    {
        _language = language;
    }

    private LocalizationInfo UpdateLocalizationLanguage(IPageObject input)
    {
        return new LocalizationInfo(input.LocalizationInfo.NumberFormatLocalizationInfo, input.LocalizationInfo.DateFormatLocalizationInfo, input.LocalizationInfo.Locale, _language);
    }

    public IPageObject Resolve(IPageObject input)
    {
        var newLocalizationInfo = UpdateLocalizationLanguage(input);
        return input.WithLocalizationInfo(newLocalizationInfo);
    }
}
