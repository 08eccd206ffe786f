using System;
using System.Collections.Generic;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    /// <summary>
    /// <para>An immutable and minimalistic unit of geometric rendering, consisting of a <see cref="Path"/>, <see cref="FillRule"/>, <see cref="Brush"/>, and <see cref="Pen"/> that
    /// together as a unit draws a desired, full shape over its constrained box.
    /// </para>
    /// <para>
    /// For example, if you want to draw a green square, you can use one <see cref="VectorUnit"/>, with
    /// a Path of "M0,0 0,H h,v-h z" (no pen used), and brush set to Uniform Brush, with Green as color(nb: exclude pen or set a Pen with it's
    /// color Property to Green).
    /// </para>
    /// <para>It follows the same rules for shape drawing as XAML based WPF drawing.</para>
    /// </summary>
    [JsonConverter(typeof(VectorUnitConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(VectorUnitConverter))]
    public class VectorUnit
    {
        /// <summary>
        /// Only the path is checked; brush and pen may be null.
        /// </summary>
        public VectorUnit(string path, FillRule fillRule, IBrush brush, Pen pen)
        {
            // An empty path is rejected as well as null, since a unit with no geometry draws
            // nothing.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("'path' cannot be null or empty", nameof(path));
            }

            Path = path;
            FillRule = fillRule;
            Brush = brush;
            Pen = pen;
        }

        /// <summary>Brush fill for shape</summary>
        public IBrush Brush { get; }

        /// <summary>Determines whatever an internal area of a shape, is filled or not</summary>
        public FillRule FillRule { get; }

        /// <summary>Path defining shape. Must conform to XAML Path geometry syntax</summary>
        public string Path { get; }

        /// <summary>Stroke pen for shape</summary>
        public Pen Pen { get; }

        #region Equality members

        /// <exclude />
        public override bool Equals(object? obj)
        {
            // Pen and brush equality rely on their own Equals, with a null pen or brush only
            // equal to another null.
            var vUnit = obj as VectorUnit;
            return vUnit != null
                   && object.Equals(Pen, vUnit.Pen)
                   && object.Equals(Brush, vUnit.Brush)
                   && FillRule == vUnit.FillRule
                   && Path == vUnit.Path;
        }

        /// <exclude />
        public override int GetHashCode()
        {
            // Hash uses the path alone; units equal by Equals always share a path, so equal units
            // hash alike.
            var hashCode = 997318305;
            hashCode = hashCode + EqualityComparer<string>.Default.GetHashCode(Path);
            return hashCode;
        }

        #endregion
    }
}
