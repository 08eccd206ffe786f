/*
 * Base selection contract, in which every selection names one page object key.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IPageObjectSelection
{
    PageObjectKey PageObjectKey { get; }
}
