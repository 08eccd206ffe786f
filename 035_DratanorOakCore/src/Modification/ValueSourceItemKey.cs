// The earlier name of a series' key: files of the older charts code call SeriesKey ValueSourceItemKey.
global using ValueSourceItemKey = Dratanor.Oak.Core.Modification.SeriesKey;
