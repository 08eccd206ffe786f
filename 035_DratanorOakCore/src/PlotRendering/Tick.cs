namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// A data structure representing a tick in the forwarded coordinate system.
    /// </summary>
    public struct Tick
    {
        /// <summary>Initializes a new instance of the <see cref="Tick"/> class.</summary>
        public Tick(double value, double position)
        {
            Value = value;
            Position = position;
        }

        /// <summary>
        /// Gets the position, in forwarded space coordinates.
        /// </summary>
        public double Position {get;}

        /// <summary>
        /// Gets the value.
        /// </summary>
        public double Value {get;}
        
        public override string ToString()
        {
            // Position is printed before Value, the reverse of the constructor order.
            return $"Tick [{Position}, {Value}]";
        }
    }
}
