/*
 * Creates an IFileLocator set up by multi-select, name validation and starting directory.
 */
using Dratanor.Oak.UI.Behaviors;

namespace Dratanor.Oak.UI.Services
{
    public interface IExcelFileLocatorFactory
    {
        IFileLocator Create(bool multiSelect, bool validateNames, string initialDirectory);
    }
}
