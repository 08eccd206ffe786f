namespace Dratanor.Oak.Core.Services;

/// <summary>
/// A stored template file and the address it can be downloaded from.
/// </summary>
public sealed record CloudTemplateBlob(string BlobId, string SasUrl);
