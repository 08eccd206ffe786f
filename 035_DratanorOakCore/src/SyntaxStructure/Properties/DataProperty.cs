using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

/// <summary>
/// This is just a type used to resolve data.
/// </summary>
public sealed class DataProperty : ISyntaxProperty<Text>
{
    DataProperty() { }
}
