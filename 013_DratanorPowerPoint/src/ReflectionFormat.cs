/*
 * Exposes the blur, offset, size, transparency and type of an Office reflection effect through one
 * COM ReflectionFormat object. Every getter and setter forwards straight to the COM property and
 * caches nothing. Any exception is passed through ExceptionWrapper.WrapException and the result is
 * rethrown. The services object is used here only for its dispatcher guard, which Dispose checks
 * before it releases the COM reference once.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
    internal class ReflectionFormat : IReflectionFormat
    {
        private readonly Microsoft.Office.Core.ReflectionFormat _com_reflection;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        /// <summary>
        /// A null for either argument throws ArgumentNullException.
        /// </summary>
        public ReflectionFormat(Microsoft.Office.Core.ReflectionFormat com_reflection, ISharedServices services)
        {
            _com_reflection = com_reflection ?? throw new ArgumentNullException(nameof(com_reflection));
            _services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Floats are read and written as they are, with no range check here, so any rejection
        /// comes from the COM call and is wrapped like every other failure.
        /// </summary>
        public float Blur
        {
            get
            {
                try
                {
                    return _com_reflection.Blur;
                }
                catch (Exception e)
                {
                    // Rethrows the wrapped form rather than the raw COM exception, which is the
                    // pattern every accessor in this class follows.
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Blur = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public float Offset
        {
            get
            {
                try
                {
                    return _com_reflection.Offset;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Offset = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public float Size
        {
            get
            {
                try
                {
                    return _com_reflection.Size;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Size = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public float Transparency
        {
            get
            {
                try
                {
                    return _com_reflection.Transparency;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Transparency = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Converts between ReflectionType and MsoReflectionType by numeric cast in both
        /// directions, so the two enums must share their values. A C# cast does not check that a
        /// value is defined, so an undefined value reaches COM unchanged.
        /// </summary>
        public ReflectionType Type
        {
            get
            {
                try
                {
                    return (ReflectionType) _com_reflection.Type;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_reflection.Type = (MsoReflectionType) value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// Checks the dispatcher first and then flips the disposed flag. Only the first call that
        /// sets the flag releases the COM reference, and later calls return early.
        /// </summary>
        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            Marshal.IfComObjectThenRelease(_com_reflection);
        }
    }
}
