/*
 * Request naming the page object to save, the template name, and the crate key that selects where
 * the template is stored.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.Core.Commands;

public sealed record SavePageObjectAsTemplateCommand(
    PageObjectKey PageObjectKey,
    string Name,
    ICrateKey CrateKey);
