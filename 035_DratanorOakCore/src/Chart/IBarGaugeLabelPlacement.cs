namespace Dratanor.Oak.Core.Chart
{
    using System;
    using System.Reactive.Subjects;
    using Dratanor.Oak.Core.SyntaxStructure;

    /// <summary>
    /// Defines the label placement of a bar gauge.
    /// </summary>
    public interface IBarGaugeLabelPlacement : IEquatable<IBarGaugeLabelPlacement>
    {
        /// <summary>
        /// Returns a new package with this label placement applied to the nodes picked by the
        /// selector.
        /// </summary>
        ISyntaxPackage Apply(
            ISyntaxPackage package,
            ISyntaxNodeProducer owner,
            ISyntaxNodeSelector nodeSelector);
    }
}
