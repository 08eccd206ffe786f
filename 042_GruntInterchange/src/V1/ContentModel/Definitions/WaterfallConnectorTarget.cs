namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The values of WaterfallConnectorTarget as the interchange format names them.
/// </summary>
public enum WaterfallConnectorTarget
{
    Segment,
    StackBase,
    StackBottom,
    StackNet,
    StackTop,
    Base = StackBase,
    Bottom = StackBottom,
    Net = StackNet,
    Top = StackTop,
}
