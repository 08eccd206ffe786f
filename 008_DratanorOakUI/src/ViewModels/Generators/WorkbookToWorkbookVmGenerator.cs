/*
 * Turns a WorkbookInfo into a SimpleWorkbookVM. The file service resolves the workbook's FullName
 * into a path, the file name is taken from that path, and both go into the new view model. The
 * generator keeps no state beyond the file service.
 */
using Dratanor.Data.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Serializable.Serialization;

namespace Dratanor.Oak.UI.ViewModels.Generators
{
    internal sealed class WorkbookToWorkbookVmGenerator : IProxyGenerator<WorkbookInfo, SimpleWorkbookVM>
    {
        #region Fields

        private readonly IFileService _fileService;

        #endregion

        #region Constructors

        public WorkbookToWorkbookVmGenerator(IFileService fileService)
        {
            _fileService = fileService;
        }

        #endregion

        #region Methods

        public SimpleWorkbookVM GenerateProxy(WorkbookInfo primitives)
        {
            var path = _fileService.GetFilePath(primitives.FullName);
            var name = path.GetFileName();
            return new SimpleWorkbookVM(path, name);
        }

        #endregion
    }
}
