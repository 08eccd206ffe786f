/*
 * Exposes the dense storage that backs some data.
 */
using Dratanor.Data.Infrastructure.DataLayers.DenseData;

namespace Dratanor.Data.Infrastructure;

public interface IDenseDataStorageProvider {
  DenseDataStorage DenseDataStorage { get; }
}
