/*
 * Defines the mode enumerations for settings. Each is a Flags enum whose members are single
 * distinct bits, so modes can be combined with bitwise OR and tested with a mask. Most members
 * carry a Description attribute with display text, which sometimes differs from the member name.
 */
using System;
using System.ComponentModel;

namespace Dratanor.Dynamic.Settings
{
    /// <summary>
    /// A combined value is the sum of its bits; for example, Automatic | Inherit is 1 + 4 = 5.
    /// </summary>
    [Flags]
    public enum SettingMode
    {
        [Description("Automatic")]
        Automatic = 1 << 0,

        [Description("Manual")]
        Manual = 1 << 1,

        /// <summary>
        /// The description reads Default even though the member is named Inherit.
        /// </summary>
        [Description("Default")]
        Inherit = 1 << 2
    }

    [Flags]
    public enum NameSettingMode
    {
        [Description("Automatic")]
        Automatic = 1 << 0,

        [Description("Manual")]
        Manual = 1 << 1
    }

    [Flags]
    public enum AxisValueMode
    {
        [Description("Automatic")]
        Automatic = 1 << 0,

        [Description("Manual")]
        Manual = 1 << 1,

        /// <summary>
        /// AutomaticLinked has its own bit, 4, so a test for Automatic (1) does not match it.
        /// </summary>
        [Description("Automatic (Linked)")]
        AutomaticLinked = 1 << 2
    }

    [Flags]
    public enum LinkedColorMode
    {
        [Description("Automatic")]
        Automatic = 1 << 0,

        [Description("Manual")]
        Manual = 1 << 1,

        [Description("Default")]
        Inherit = 1 << 2,

        /// <summary>
        /// The three link members use bits 8, 16 and 32, after the three plain modes.
        /// </summary>
        [Description("Link to primary color")]
        LinkToPrimary = 1 << 3,

        [Description("Link to secondary color")]
        LinkToSecondary = 1 << 4,

        [Description("Link to label color")]
        LinkToLabel = 1 << 5
    }

    [Flags]
    public enum ColorSchemeSettingMode
    {
        [Description("Automatic")]
        Automatic = 1 << 0,

        [Description("Single color")]
        SingleColorScheme = 1 << 2,

        [Description("Color scheme")]
        MultiColorScheme = 1 << 3
    }

    [Flags]
    public enum MarginSettingMode
    {
        [Description("Manual - all directions")]
        AllDirections = 1 << 0,

        [Description("Manual - both directions")]
        TwoDirections = 1 << 2,

        [Description("Manual - separate sides")]
        AllSides = 1 << 3,

        [Description("Default")]
        Inherit = 1 << 4
    }

    [Flags]
    public enum SizeSettingMode
    {
        [Description("Automatic")]
        Automatic = 1 << 0,

        [Description("Absolute")]
        Absolute = 1 << 1,

        [Description("Default")]
        Inherit = 1 << 2,

        [Description("Fit to size")]
        FitToSize = 1 << 3,
        
        [Description("Fit to content")]
        FitToContent = 1 << 4,

        /// <summary>
        /// All six SizeSettingMode members ORed together give 1 + 2 + 4 + 8 + 16 + 32 = 63.
        /// </summary>
        [Description("Relative")]
        Relative = 1 << 5
    }

    /// <summary>
    /// Unlike the other enums here, these members have no Description attribute.
    /// </summary>
    [Flags]
    public enum MarkerSizeMode
    {
        Manual = 1 << 0,

        Hide = 1 << 1,

        Inherit = 1 << 2
    }
}
