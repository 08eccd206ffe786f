namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// The steps and limits of a numeric input that takes a percentage (stored as a proportion, 1.5 for 150 %).
    /// </summary>
    public sealed class PercentageInputSettings
    {
        public double LargeStep { get; set; }

        public double Maximum { get; set; }

        public double Minimum { get; set; }

        public double Step { get; set; }
    }
}
