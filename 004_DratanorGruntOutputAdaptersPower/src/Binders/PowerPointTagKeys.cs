namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public static class PowerPointTagKeys
{
    public const string DataService = "GRUNT-X-DATASERVICE";
    public const string ModifierPresets = "GRUNT-X-MODIFIER-PRESETS";
    /// <summary>
    /// Kept for compatibility with documents already saved with this tag, so it must not be
    /// renamed.
    /// </summary>
    public const string PageKey = "GRUNT-PAGE"; // This is the Grunt 1 key tag, keep existing for compatibility
    public const string PageObjectKey = "GRUNT-PAGEOBJECT";  // This is the Grunt 1 key tag, keep existing for compatibility
    /// <summary>
    /// Renaming any of these keys leaves tags saved under the old name unread.
    /// </summary>
    public const string PageObject = "GRUNT-X-PAGEOBJECT";
    public const string Resources = "GRUNT-X-RESOURCES";
    public const string ShapeBounds = "GRUNT-X-SHAPEBOUNDS";
    public const string Sync = "GRUNT-SYNC";
    public const string Version = "GRUNT-VERSION";
}
