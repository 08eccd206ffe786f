using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A workbook shown by its file name, with the path it was opened from.
    /// </summary>
    public sealed class SimpleWorkbookVM : ViewModelBase
    {
        public SimpleWorkbookVM(IFilePath path, string name)
        {
            Path = path;
            Name = name;
        }

        public string Name { get; }

        public IFilePath Path { get; }
    }
}
