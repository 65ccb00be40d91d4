/*
 * COM interop declarations for the command-target and service-provider interfaces of native
 * objects. The methods are called by vtable slot, so their order here must match the native
 * interface.
 */
using System;
using System.Runtime.InteropServices;

namespace CollectSearch.GUI.Views.SubTabItemViews
{
    [ComImport]
    [Guid("b722bccb-4e68-101b-a2bc-00aa00404770")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleCommandTarget
    {
        /// <summary>
        /// SizeParamIndex = 1 tells the marshaler to size prgCmds by cCmds.
        /// </summary>
        void QueryStatus(ref Guid pguidCmdGroup, uint cCmds, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] OLECMD[] prgCmds, ref OLECMDTEXT CmdText);

        void Exec(ref Guid pguidCmdGroup, uint nCmdId, uint nCmdExecOpt, ref object pvaIn, ref object pvaOut);
    }

    [ComImport]
    [Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IServiceProvider
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object QueryService(ref Guid guidService, ref Guid riid);
    }
}
