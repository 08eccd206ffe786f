/*
 * Marker attribute for classes only, not inherited by subclasses, carrying an optional free-text
 * description.
 */
using System;

namespace Dratanor.Oak.Core.Resources;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class SkipResourceRequirementAttribute : Attribute
{
    public SkipResourceRequirementAttribute(string? description)
    {
        Description = description;
    }

    public string? Description { get; }
}
