/*
 * Command data for inserting a page object from template resource data.
 */
using Dratanor.Oak.Core.IO;
namespace Dratanor.Oak.Core.Commands;

public sealed record InsertPageObjectTemplateCommand(
  PageObjectResourceData PageObjectResourceData,
  bool PlaceOnSeperatePage,
  bool BreakTemplateConnection);
