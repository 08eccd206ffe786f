/*
 * Merges several pointer containers under a filter, optionally reporting errors together with
 * their crate keys and yielding before every source is ready.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateSourceMerger
{
    MergedTemplatePointerContainer MergeCore(
        MergedTemplatePointerContainer[] sources,
        TemplateFilter filter,
        Action<(ICrateKey[] CrateKeys, Exception Error)>? onError = null,
        bool yieldBeforeAllSourcesReady = false);
}
