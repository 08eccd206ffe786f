namespace Dratanor.PowerPoint.Augmentation {
    using System;

    public sealed partial class ConnectorFormat {
        private readonly PowerPoint.IShape _coreShape;

        /// <summary>
        /// A null shape is rejected here so the connector getters never have to check it.
        /// </summary>
        public ConnectorFormat(PowerPoint.IShape coreShape) {
            _coreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
        }

        /// <summary>
        /// Each read goes through the shape's ConnectorFormat, so the value reflects the document
        /// at that moment.
        /// </summary>
        public bool IsBeginConnected => _coreShape.ConnectorFormat.BeginConnected;

        /// <summary>
        /// Returns a value indicating whether the shape is connected to either the beginning or the end of a connector object.
        /// </summary>
        public bool IsConnected => IsBeginConnected || IsEndConnected;

        public bool IsEndConnected => _coreShape.ConnectorFormat.EndConnected;
    }
}
