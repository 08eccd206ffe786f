namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// The header of one dimension of the data grid (a row's header is one); nothing reads a
    /// header through it yet, so it names no member.
    /// </summary>
    public interface IDataGridDimensionHeader
    {
    }
}
