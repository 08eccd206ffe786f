namespace Dratanor.UI.WpfControls.Shared
{
    /// <summary>
    /// Shared boxed booleans, so dependency property values do not box on every set.
    /// </summary>
    public static class BooleanBoxes
    {
        public static readonly object TrueBox = true;

        public static readonly object FalseBox = false;

        public static object Box(bool value) => value ? TrueBox : FalseBox;
    }
}
