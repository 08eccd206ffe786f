/*
 * Has the same member names and numbers as the Content border style enum, so a cast by value
 * between the two maps each style to its match. The tens digit groups the family and the units
 * digit picks the variant within it.
 */
namespace Dratanor.Data.Infrastructure.DataLayers.DenseData;

public enum BorderLineStyle {
  #pragma warning disable format
  Solid                                     =  0,
  Double                                    =  1,
  Dot                                       = 10,
  SpacedDot                                 = 11,
  Dash                                      = 20,
  MediumDash                                = 21,
  LongDash                                  = 22,
  DashDot                                   = 30,
  DashDotDot                                = 31
}
