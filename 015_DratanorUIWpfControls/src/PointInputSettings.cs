namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// The steps and limits of a numeric input that takes points (a length).
    /// </summary>
    public sealed class PointInputSettings
    {
        public double LargeStep { get; set; }

        public double Maximum { get; set; }

        public double Minimum { get; set; }

        public double Step { get; set; }
    }
}
