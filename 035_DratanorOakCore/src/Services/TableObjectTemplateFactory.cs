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

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Only carries its four dependencies. Being a record, two factories built from the same instances
/// compare equal.
/// </summary>
public sealed record TableObjectTemplateFactory(IVisualGridPreferencesApplicator VisualGridPreferencesApplication, IPageObjectUpgrader PageObjectUpgrader, IRuntimeConfiguration RuntimeConfiguration, ILanguageProvider LanguageProvider) : ITableObjectTemplateFactory;
