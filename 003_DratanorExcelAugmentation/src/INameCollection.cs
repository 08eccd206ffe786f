using System.Collections.Generic;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The defined names of a workbook or sheet.
    /// </summary>
    public interface INameCollection : IEnumerable<IName>
    {
        int Count { get; }
        IName Item(int index);
        IName Item(string name);
        IName Item(string name, Scope scope);
    }
}
