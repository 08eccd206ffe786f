namespace Dratanor.Office.InteropServices
{
    /// <summary>
    /// An object that stands for a host object without being a runtime COM wrapper, and releases
    /// its reference when Marshal asks it to.
    /// </summary>
    public interface IComProxy
    {
        int ReleaseComObject();

        int FinalReleaseComObject();
    }
}
