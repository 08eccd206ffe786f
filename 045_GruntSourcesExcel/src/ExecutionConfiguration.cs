using Dratanor.Library.Serializable.Storage;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// The workbook a workbook operation runs on.
    /// </summary>
    public sealed record ExecutionConfiguration(IFilePath FilePath);
}
