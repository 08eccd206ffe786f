using System;

namespace Dratanor.Oak.Core.Behavior;

/// <summary>
/// Marks a command as one that would require DataIO to visualize its progress. Commands without this attribute typically execute almost instantly and do not visualize progress.
/// </summary>
/// <remarks>Use this attribute on commands that would cause a web socket message to be sent to the DataIO desktop client since they are running some long running operation.</remarks>
[AttributeUsage(AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
public sealed class VisualizeProgressAttribute : Attribute
{
}
