namespace Dratanor.Oak.Core.Enums;

public enum Orientation
{
    Horizontal,
    Vertical,
}
