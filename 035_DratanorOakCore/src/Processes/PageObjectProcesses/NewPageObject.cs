/*
 * Carries the key and position definition for a page object to create.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed record NewPageObject(PageObjectKey NewPageObjectKey, IPositionDefinition NewPosition);
