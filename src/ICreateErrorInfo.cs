/*
 * Declares the COM ICreateErrorInfo interface for interop, based on IUnknown; its methods set an
 * error's GUID, source, description and help data, and their order fixes each method's vtable
 * slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace PrtpIF
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("22F03340-547D-101B-8E65-08002B2BD119")]
    interface ICreateErrorInfo
    {
        void SetGUID(Guid rguid);
        void SetSource(string szSource);
        void SetDescription(string szDescription);
        void SetHelpFile(string szHelpFile);
        void SetHelpContext(int dwHelpContext);
    }
}
