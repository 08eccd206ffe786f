using Dratanor.Data.Infrastructure.Tabular;

namespace Dratanor.Oak.Core.CalcEngine;

/// <summary>
/// The sheet whose references become constants, and the data those constants are read from.
/// </summary>
public sealed record ConstantContext(string sheetName, ITabularData DataSource);
