using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Represents an intermediate document result.
/// </summary>
public sealed class ProjectIntermediaryResult : IDataEquatable<ProjectIntermediaryResult>, IEquatable<ProjectIntermediaryResult>
{
    /// <summary>
    /// Constructs a new instance of the <see cref="ProjectIntermediaryResult"/> class.
    /// </summary>
    /// <param name="project">The project</param>
    /// <param name="dataServices">The data services collection</param>
    /// <param name="doc">The document</param>
    public ProjectIntermediaryResult(
        Project project,
        DataServiceCollectionResult dataServices,
        DocumentIntermediaryResult doc)
    {
        Project = project ?? throw new ArgumentNullException(nameof(project));
        DataServices = dataServices ?? throw new ArgumentNullException(nameof(dataServices));
        Document = doc ?? throw new ArgumentNullException(nameof(doc));
    }

    /// <summary>
    /// Gets the data services collection.
    /// </summary>
    public DataServiceCollectionResult DataServices { get; }

    /// <summary>
    /// Gets the document.
    /// </summary>
    public DocumentIntermediaryResult Document { get; }

    /// <summary>
    /// Gets the project.
    /// </summary>
    public Project Project { get; }

    /// <inheritdoc />
    public bool Equals(ProjectIntermediaryResult? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is null)
            return false;

        // Equality is by data on all three parts, while the hash uses only the project key, so
        // equal instances always share a hash but a shared key does not imply equality.
        return
            other.Project.IsDataEqual(Project) &&
            other.DataServices.IsDataEqual(DataServices) &&
            other.Document.IsDataEqual(Document)
        ;
    }

    /// <inheritdoc/>
    public sealed override bool Equals(object? obj)
    {
        return obj is ProjectIntermediaryResult p && Equals(p);
    }

    /// <inheritdoc/>
    public sealed override int GetHashCode()
    {
        // Project.Key must stay stable for as long as the instance sits in a hash set or
        // dictionary.
        return Project.Key.GetHashCode();
    }

    /// <inheritdoc />
    public bool IsDataEqual(ProjectIntermediaryResult? other)
    {
        // Data equality and ordinary equality are kept identical, so either can stand in for the
        // other.
        return Equals(other);
    }
}
