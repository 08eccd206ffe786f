/*
 * Wraps one meta object so it can act as a number format definition.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Data.Infrastructure.DataLayers;
public sealed record DelayedCompositeNumberFormatDefinition(IMetaObject MetaObject) : INumberFormatDefinition;
