/*
 * Value axis settings returned together with the page object and plot definition keys by
 * FindValueAxisSettings.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Processes;

public record ValueAxisFindResult(PageObjectKey PageObjectKey, PlotDefinitionKey PlotDefinitionKey, ValueAxisSettings ValueAxisSettings);
