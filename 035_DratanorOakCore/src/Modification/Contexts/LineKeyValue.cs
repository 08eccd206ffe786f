/*
 * Turns a stored integer line key into a fixed Line value and returns it tagged with the origin
 * given at construction. The ambient context, chained resolver, properties and calculations passed
 * to resolution are ignored.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts {
    public sealed class LineKeyValue: ISyntaxPropertyValue<Line> {
        private readonly Key _lineKey;
        private readonly PropertyOrigin _origin;

        public LineKeyValue(Key lineKey, PropertyOrigin origin) {
            _lineKey = lineKey;
            _origin = origin;
        }
        
        /// <summary>
        /// Compares the key against the integers 0 to 5 in turn, each mapping to one fixed Line.
        /// Key 0 and any key outside that range (7 or a negative key, say) both give Line.Solid, so
        /// an unknown key never fails.
        /// </summary>
        private Line ResolveValueCore() {
            if (_lineKey == Key.FromInt32(0)) {
                return Line.Solid;
            }
            if (_lineKey == Key.FromInt32(1)) {
                return new Line(1, 3);
            }
            if (_lineKey == Key.FromInt32(2)) {
                return new Line(2, 3);
            }
            if (_lineKey == Key.FromInt32(3)) {
                return new Line(4, 3);
            }
            if (_lineKey == Key.FromInt32(4)) {
                return new Line(6, 3);
            }
            if (_lineKey == Key.FromInt32(5)) {
                return new Line(1, 1);
            }
            return Line.Solid;
        }
        
        public ITraceableValue<Line> ResolveValue(
            ISyntaxAmbientContext ambientContext, 
            ISyntaxChainedValueResolver<Line> chainedProperty, 
            ISyntaxPropertyCollection properties, 
            ISyntaxCalculationResultCollection calculations
        ) {
            // Each call rebuilds the Line from the key, so the result depends only on the two
            // constructor arguments.
            return new TraceableValue<Line>(this.ResolveValueCore(), _origin);
        }
    }
}
