/*
 * Reports whether each end of a connector is attached, and the connector type.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint {
    public interface IConnectorFormat {
        bool BeginConnected { get; }

        bool EndConnected { get; }

		ConnectorType Type { get; }
    }
}
