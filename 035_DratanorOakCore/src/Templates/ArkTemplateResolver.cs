namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Resolves Ark slide pointers to <see cref="ArkSlideTemplate"/> objects. Does not need a
/// service client.
/// </summary>
public sealed class ArkTemplateResolver : ITemplateResolver<ArkTemplatePointer>
{
    /// <inheritdoc />
    public bool CanHandle(ITemplatePointer pointer) => pointer is ArkTemplatePointer;

    /// <inheritdoc />
    public Task<ITemplate> GetTemplate(ArkTemplatePointer pointer)
    {
        // Resolution is synchronous: the template only wraps the pointer, nothing is fetched.
        return Task.FromResult<ITemplate>(new ArkSlideTemplate(pointer));
    }

    /// <inheritdoc />
    public Task<ITemplate> GetTemplate(ITemplatePointer pointer)
    {
        ArgumentNullException.ThrowIfNull(pointer);

        // Non-Ark pointers are rejected here; callers are expected to check CanHandle first.
        if (pointer is not ArkTemplatePointer arkPointer)
        {
            throw new InvalidOperationException(
                $"Unsupported pointer type: [{pointer.GetType()}]. Expected [{typeof(ArkTemplatePointer)}]");
        }

        return GetTemplate(arkPointer);
    }
}
