using System;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The command to start writing the page object data to Excel.
/// </summary>
/// <param name="PageObjectKey">
/// The key to the page object.
/// </param>
/// <param name="FullName">
/// The full name of the Excel file to write to.
/// </param>
public sealed record WritePageObjectDataToExcelCommand(PageObjectKey PageObjectKey, String FullName);
