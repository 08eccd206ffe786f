namespace Dratanor.Office
{
    /// <summary>
    /// The slots of a theme's colour scheme, numbered as the host numbers them.
    /// </summary>
    public enum ThemeColorSchemeIndex
    {
        Dark1 = 1,
        Light1 = 2,
        Dark2 = 3,
        Light2 = 4,
        Accent1 = 5,
        Accent2 = 6,
        Accent3 = 7,
        Accent4 = 8,
        Accent5 = 9,
        Accent6 = 10
    }
}
