/*
 * Pairs a page object key with that object's data connection state result.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataServiceManagement;

public sealed record PageObjectDataConnectionStateResult(PageObjectKey PageObjectKey, DataConnectionStateResult DataConnectionStateResult);
