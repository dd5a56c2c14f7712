/*
 * Declares the COM IErrorInfo interface for interop, based on IUnknown; its getters hand back an
 * error's GUID, source, description and help data through ref parameters, and member order fixes
 * the vtable slots.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace PrtpIF
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("1CF2B120-547D-101B-8E65-08002B2BD119")]
    interface IErrorInfo
    {
        void GetGUID(ref Guid rguid);
        void GetSource(ref string szSource);
        void GetDescription(ref string szDescription);
        void GetHelpFile(ref string szHelpFile);
        void GetHelpContext(ref int dwHelpContext);
    }
}
