using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Library.Serializable;
using Dratanor.Logging;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Data.DataServices;
using Dratanor.Data.Localization;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Only carries its four dependencies. Being a record, two factories built from the same instances
/// compare equal.
/// </summary>
public sealed record TableObjectTemplateFactory(IVisualGridPreferencesApplicator VisualGridPreferencesApplication, IPageObjectUpgrader PageObjectUpgrader, IRuntimeConfiguration RuntimeConfiguration, ILanguageProvider LanguageProvider) : ITableObjectTemplateFactory
{
    /// <summary>
    /// A visual grid in the default culture, in the document's language where it has one, reading
    /// the given service and holding the given data, with the user's grid preferences and the
    /// upgrades the configuration enables.
    /// </summary>
    public ITemplate<IPageObject> Create(IDataService dataService, EmbeddedOverridableData pageObjectData = null)
    {
        var localization = LocalizationInfo.FromCulture(RuntimeConfiguration.DefaultCulture);
        var language = LanguageProvider.GetDocumentLanguage();
        if (language != null)
        {
            localization = localization.WithLanguage(language);
        }

        var tableObject = TableObject.Create(PageObjectKey.Empty, localization);
        if (dataService != null)
        {
            tableObject = tableObject.WithDataSourceKey(dataService.Key);
        }

        if (pageObjectData != null)
        {
            tableObject = tableObject.WithData(pageObjectData);
        }

        tableObject = VisualGridPreferencesApplication.ApplyCustomPreferences(tableObject);
        return Template.From(PageObjectUpgrader.Upgrade(tableObject));
    }
}
