namespace Dratanor.Office.Augmentation
{
    /// <summary>
    /// The languages the add-in offers for a presentation's text, each under its Windows LCID; a
    /// language's second name is the one older commands use.
    /// </summary>
    public enum Language
    {
        English_US = 1033,
        English_UK = 2057,
        Norwegian_Bokmal = 1044,
        Swedish = 1053,
        Danish = 1030,
        French = 1036,
        German = 1031,
        UnitedStates = English_US,
        UnitedKingdom = English_UK,
        NorwegianBokmål = Norwegian_Bokmal,
        Sweden = Swedish,
        France = French,
        Germany = German
    }
}
