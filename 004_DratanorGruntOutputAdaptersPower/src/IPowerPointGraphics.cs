/*
 * Computes an artifact hash for a render result, then renders that result into PowerPoint graphics
 * given the hash and a nonce.
 */
using Dratanor.Elements.Results;
using System.Threading.Tasks;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IPowerPointGraphics
    {
        string GetArtifactHashCode(RenderResult renderResult);
        Task<PowerPointGraphicsResult> Render(RenderResult renderResult, string hash, string nonce);
    }
}
