namespace Dratanor.Office.InteropServices
{
    /// <summary>
    /// Releases a host object that the wrappers hold; anything that is not a COM object is left alone.
    /// </summary>
    public interface IComRelease
    {
        int IfComObjectThenRelease(object o);
    }
}
