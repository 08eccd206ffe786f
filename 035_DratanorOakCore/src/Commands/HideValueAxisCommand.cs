/*
 * Names the value axis to hide and the plot definition and page object that hold it.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed record HideValueAxisCommand(
    ValueAxisKey ValueAxisKey,
    PlotDefinitionKey PlotDefinitionKey,
    PageObjectKey PageObjectKey);
