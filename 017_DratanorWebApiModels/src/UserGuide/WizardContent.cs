/*
 * Immutable multi-step content holding an ordered list of wizard steps; two instances are equal
 * when their steps match one by one.
 */
#nullable enable annotations
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.CodeDom.Compiler;
using System.Linq;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class WizardContent : IContent
    {
        public const string TYPE = "multi-step";

        public WizardContent(ImmutableArray<IWizardStep> steps)
        {
            Steps = steps;
        }

        public ImmutableArray<IWizardStep> Steps { get; }

        public override bool Equals(object? obj) => obj is WizardContent other && Steps.SequenceEqual(other.Steps);
        /// <summary>
        /// Empty steps give -871708428 + 17 = -871708411 and a default array gives -871708428; each
        /// step adds its hash through its own GetHashCode.
        /// </summary>
        public override int GetHashCode() => -871708428 + (Steps.IsDefault ? 0 : Steps.Aggregate(17, (h, s) => h * 31 + EqualityComparer<IWizardStep>.Default.GetHashCode(s)));
    }
}
