namespace Dratanor.SpreadsheetML;

/// <summary>
/// Cell shading patterns; default(Pattern) is None.
/// </summary>
public enum Pattern
{
    /// <summary>
    /// No Shading
    /// </summary>
    None,
    /// <summary>
    /// Solid Shading
    /// </summary>
    Solid,
    /// <summary>
    /// 75% Gray
    /// </summary>
    Gray75,
    /// <summary>
    /// 50% Gray
    /// </summary>
    Gray50,
    /// <summary>
    /// 25% Gray
    /// </summary>
    Gray25,
    /// <summary>
    /// 12.5% Gray
    /// </summary>
    Gray125,
    /// <summary>
    /// 6.25% Gray
    /// </summary>
    Gray0625,
    /// <summary>
    /// Horizontal Stripe
    /// </summary>
    HorzStripe,
    /// <summary>
    /// Vertical Stripe
    /// </summary>
    VertStripe,
    /// <summary>
    /// Reverse Diagonal Stripe
    /// </summary>
    ReverseDiagStripe,
    /// <summary>
    /// Diagonal Stripe
    /// </summary>
    DiagStripe,
    /// <summary>
    /// Diagoanl Crosshatch
    /// </summary>
    DiagCross,
    /// <summary>
    /// Thick Diagoanl Crosshatch
    /// </summary>
    ThickDiagCross,
    /// <summary>
    /// Thin Horizontal Stripe
    /// </summary>
    ThinHorzStripe,
    /// <summary>
    /// Thin Vertical Stripe
    /// </summary>
    ThinVertStripe,
    /// <summary>
    /// Thin Reverse Diagonal Stripe
    /// </summary>
    ThinReverseDiagStripe,
    /// <summary>
    /// Thin Diagonal Stripe
    /// </summary>
    ThinDiagStripe,
    /// <summary>
    /// Thin Horizontal Crosshatch
    /// </summary>
    ThinHorzCross,
    /// <summary>
    /// Thin Diagonal Crosshatch
    /// </summary>
    ThinDiagCross
}
