// Stand-in for SHDocVw (the interop of Internet Explorer's browser control): the IWebBrowser2 interface the page view
// asks the browser for, with the one command it sends (optical zoom).
using System;
using System.Runtime.InteropServices;

namespace SHDocVw
{
    [ComImport]
    [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowser2
    {
        [DispId(550)]
        void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, IntPtr pvaOut);
    }

    public enum OLECMDID
    {
        OLECMDID_OPTICAL_ZOOM = 63
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_DONTPROMPTUSER = 2
    }
}
