namespace Dratanor.Office
{
    /// <summary>
    /// A language, as the host's language id (a Windows LCID).
    /// </summary>
    public enum LanguageID
    {
    }
}
