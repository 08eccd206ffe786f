using Dratanor.Serialization.Composites;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Dratanor.Oak.Core.Resources
{
    public interface IImageResource : IEquatable<IImageResource>
    {
        /// <summary>
        /// Hash of the resource's data.
        /// </summary>
        byte[] ContentHash { get; }
        
        /// <summary>
        /// The name uniquely identifying this resource, invariably mapping to a file (eg "HorizontalArrow").
        /// </summary>
        string Name { get; }
    }
}
