namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

/// <summary>
/// Represents a command to convert a selected chart into a Grunt object.
/// </summary>
public record ConvertSelectedChartToGruntCommand;
