/*
 * Works out, for each value axis position, whether it counts as visible, starting every configured
 * position at null (unknown). The reposition trigger decides what fills the flags. NonAxis and
 * MoveAxis read axis visibility from the rendered result, Create marks a lone axis visible,
 * AddSecondaryAxis marks both Near and Far visible, and any other trigger leaves every flag null.
 * The summary properties then read the flags, treating null like false.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    public class ValueAxisSeriesLabelsCollisionDetector
    {
        public ValueAxisSeriesLabelsCollisionDetector(ImmutableArray<ValueAxisSettings> valueAxisSettings,
                                                      RepositionTrigger repositionTrigger,
                                                      IResultInspector resultInspector,
                                                      PageObjectKey pageObjectKey)
        {
            // ToDictionary throws if two settings share the same position.
            Positions = valueAxisSettings
                        .Select(x => (x.Position, visible: new bool?()))
                        .ToDictionary(o => o.Item1,
                                      o => o.visible);

            // Any count other than one, zero included, counts as Double.
            Type = valueAxisSettings.Length == 1 ? ValueAxisType.Single : ValueAxisType.Double;

            if (repositionTrigger == RepositionTrigger.NonAxis ||
                repositionTrigger == RepositionTrigger.MoveAxis)
            {
                var nodePositions = GetVisibilityPositions(resultInspector, pageObjectKey);

                // A single Near axis whose result shows a visible Far axis flips to Near true and
                // Far false. Writing through the indexer adds Far even though no setting has it.
                if (Type == ValueAxisType.Single && Positions.ContainsKey(Position.Near) &&
                    Positions[Position.Near] != true && nodePositions.Any(o => o.Position == Position.Far && o.Visible))
                {
                    Positions[Position.Near] = true;
                    Positions[Position.Far] = false;

                    return;
                }

                // The mirror case: a single Far axis whose result shows a visible Near axis.
                if (Type == ValueAxisType.Single && Positions.ContainsKey(Position.Far) &&
                    Positions[Position.Far] != true && nodePositions.Any(o => o.Position == Position.Near && o.Visible))
                {
                    Positions[Position.Near] = false;
                    Positions[Position.Far] = true;

                    return;
                }

                // Otherwise result visibility is copied only onto configured positions, and
                // positions missing from the result stay null.
                foreach (var nodePosition in nodePositions)
                {
                    if (Positions.ContainsKey(nodePosition.Position))
                    {
                        Positions[nodePosition.Position] = nodePosition.Visible;
                    }
                }
            }
            else if (repositionTrigger == RepositionTrigger.Create)
            {
                // With more than one axis, Create leaves every flag null.
                if (Positions.Count == 1)
                {
                    var value = Positions.First();
                    Positions[value.Key] = true;
                }
            }
            else if (repositionTrigger == RepositionTrigger.AddSecondaryAxis)
            {
                Positions[Position.Far] = true;
                Positions[Position.Near] = true;
            }
        }

        private ValueAxisType Type { get; }

        /// <summary>
        /// Needs both Near and Far to be true, so it is false whenever either is absent or null.
        /// </summary>
        public bool AllVisible => CollisionInPosition(Position.Near) && CollisionInPosition(Position.Far);
        public bool AnyVisible => Positions.Any(o => o.Value.HasValue && o.Value.Value);
        public bool OnlyFarVisible => Type == ValueAxisType.Single && CollisionInPosition(Position.Far);
        public bool OnlyNearVisible => Type == ValueAxisType.Single && CollisionInPosition(Position.Near);

        public System.Collections.Generic.Dictionary<Position, bool?> Positions { get; }

        private bool CollisionInPosition(Position position) =>
            Positions.ContainsKey(position) && Positions[position] == true;

        /// <summary>
        /// Returns an empty sequence when the result has no package for the page object. Otherwise
        /// the query is deferred, so each Any and the loop in the constructor run it again.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<(Position Position, bool Visible)> GetVisibilityPositions(
            IResultInspector resultInspector,
            PageObjectKey pageObjectKey)
        {
            var selector = new AnnotationTypeSelector<ValueAxisAnnotation>();
            var package = resultInspector.FindPackage(pageObjectKey);

            if (package == null)
            {
                return Enumerable.Empty<(Position Position, bool Visible)>();
            }

            return package.FindBySelector(selector)
                          .Select(o => o.Current.Annotation)
                          .OfType<ValueAxisAnnotation>()
                          .Select(o => (o.Position, package.IsValueAxisVisible(o.ValueAxisKey)));
        }

        private enum ValueAxisType
        {
            Single,
            Double
        }
    }
}
