/*
 * Declares tag storage by string key, with access as raw bytes, Guid, int or stream;
 * TagContainerBase builds the typed and stream members on Get and Set.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dratanor.Office.Tags
{
    public interface ITagContainer
    {
        byte[] Get(string key);
        Guid GetGuid(string key);
        int GetInt(string key);
        bool HasTag(string key);
        IEnumerable<string> Keys { get; }
        Stream ReadTag(string key);
        void SetGuid(string key, Guid value);
        void SetInt(string key, int value);
        void Set(string key, byte[] bytes);
        Stream WriteTag(string key);        
    }
}
