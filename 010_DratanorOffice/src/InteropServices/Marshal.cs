using System;
using System.Runtime.InteropServices;

namespace Dratanor.Office.InteropServices
{
    /// <summary>
    /// Instance adapter so the wrappers can release objects through IComRelease and be tested with
    /// substitutes.
    /// </summary>
    public sealed class ComReleaseShim : IComRelease
    {
        public int IfComObjectThenRelease(object o) => Marshal.IfComObjectThenRelease(o);
    }

    /// <summary>
    /// A shim class to defer to System.Runtime.InteropServices.Marshal for real COM objects,
    /// and offers handling COM objects that are not COM classes through an IComProxy implementation.
    /// </summary>
    public static class Marshal
    {
        /// <summary>
        /// The specified object represents a classic COM object;
        /// Call System.Runtime.InteropServices.Marshal.FinalReleaseComObject(object o);
        /// The specified object does not represent a classic COM object, but has an IComProxy implementation
        /// Call the FinalReleaseComObject() method of the specified object
        /// </summary>
        /// <param name="o">The specified object</param>
        /// <returns>the ref count of the RCW*, see MSDN:  System.Runtime.InteropServices.Marshal.FinalReleaseComObject</returns>
        public static int FinalReleaseComObject(object o)
        {
            // A real COM wrapper gets a full release, which drops every reference the runtime
            // wrapper holds, not just one.
            if(IsRealComObject(o)) { return System.Runtime.InteropServices.Marshal.FinalReleaseComObject(o); }

            IComProxy comProxy = o as IComProxy;
            if(null != comProxy) { return comProxy.FinalReleaseComObject(); }

            // Unlike IfComObjectThenRelease, this throws for null and for plain objects.
            throw new System.InvalidOperationException("Cannot release a non-ComObject");
        }

        /// <summary>
        /// if the specified object represents a classic COM object
        /// Call System.Runtime.InteropServices.Marshal.ReleaseComObject(object o)
        /// if the specified object does not represent a classic COM object, but has an IComProxy implementation
        /// Call the ReleaseComObject() method of the specified object
        /// </summary>
        /// <param name="o">The specified object</param>
        /// <returns>the ref count of the RCW*, see MSDN:  System.Runtime.InteropServices.Marshal.ReleaseComObject; -2 otherwise</returns>
        public static int IfComObjectThenRelease(this object o)
        {
            // Null and non-COM objects both return -2, so callers such as Dispose can pass any
            // value without checking first.
            if(null == o) { return -2; }

            // Real COM objects are checked before IComProxy, so a proxy that is also a COM object
            // gets the runtime release.
            if(IsRealComObject(o)) { return System.Runtime.InteropServices.Marshal.ReleaseComObject(o); }

            IComProxy comProxy = o as IComProxy;
            if(null != comProxy) { return comProxy.ReleaseComObject(); }

            return -2;
        }

        /// <summary>
        /// if the specified object represents a classic COM object or has an IComProxy implementation returns true.
        /// </summary>
        /// <param name="o">The specified object</param>
        /// <returns> true if classic COM object or has an IComProxy implementation</returns>
        public static bool IsComObject(object o) => IsRealComObject(o) || (o as IComProxy) != null;

        /// <summary>
        /// The specified object represents a classic COM object;
        /// Call System.Runtime.InteropServices.Marshal.ReleaseComObject(object o);
        /// The specified object does not represent a classic COM object, but has an IComProxy implementation
        /// Call the ReleaseComObject() method of the specified object
        /// </summary>
        /// <param name="o">The specified object</param>
        /// <returns>the ref count of the RCW*, see MSDN:  System.Runtime.InteropServices.Marshal.ReleaseComObject</returns>
        public static int ReleaseComObject(object o)
        {
            // Strict variant: anything that is neither a COM object nor an IComProxy throws
            // instead of returning -2.
            if(IsRealComObject(o)) { return System.Runtime.InteropServices.Marshal.ReleaseComObject(o); }

            IComProxy comProxy = o as IComProxy;
            if(null != comProxy) { return comProxy.ReleaseComObject(); }

            throw new System.InvalidOperationException("Cannot release a non-ComObject");
        }

        /// <summary>
        /// The null test comes first so that Marshal.IsComObject is never called with null.
        /// </summary>
        private static bool IsRealComObject(object o) => null != o && System.Runtime.InteropServices.Marshal.IsComObject(o);
    }
}
