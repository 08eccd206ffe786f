/*
 * Immutable record holding an activity's swimlane index, local and global activity indices, and
 * indentation level.
 */
namespace Dratanor.Oak.Core.Gantt;

public sealed record ActivityInfo(int SwimlaneIndex, int LocalActivityIndex, int GlobalActivityIndex, int IndentationLevel);
