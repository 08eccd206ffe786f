/*
 * Records a tab stop as one position value, with no behavior.
 */
using System.Diagnostics.Contracts;

namespace Dratanor.Elements.Text;

public sealed record TabStop(double Position)
{
    
}
