using System;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Name-value tags; index-based access is zero-based.
    /// </summary>
    public interface ITags
    {
        int Count { get; }
        void Add(string name, string value);
        void DeleteByName(string name);
        string GetNameByIndex(int zIndex);
        string GetValueByIndex(int zIndex);
        string GetValueByName(string name);

        /// <summary>Triggers when the tag is created, changed or deleted.</summary>
        IObservable<string> ObserveTag(string name);
    }
}
