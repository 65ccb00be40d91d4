/*
 * Remembers the last foreground window of another process and turns a requested save type into the
 * capture document that saves from it. GetActiveWindow stores that window in the shared instance's
 * _activeWindow. GetActiveApplication can refresh it first, then looks up the window's process
 * name and picks an Outlook, Excel, window-picture or browser capture. For browser content that
 * wasn't dropped, GetBrowserDocument reads the address through UI Automation and the title through
 * GetWindowText, then chooses the class by process name.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Automation;
using Utilities.Global;

namespace CaptureUtils
{
    /// <summary>
    /// Remembers the other program's window the user worked in last, and builds the capture document that
    /// saves from it.
    /// </summary>
    public class ShellAppsMonitor
    {
        /// <summary>
        /// Created on the first getInstance call and shared afterwards, so the remembered window
        /// lasts between captures.
        /// </summary>
        private static ShellAppsMonitor _instance = null;
        private IntPtr _activeWindow = IntPtr.Zero;

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        private ShellAppsMonitor()
        {
        }

        public static ShellAppsMonitor getInstance()
        {
            if (_instance == null)
            {
                _instance = new ShellAppsMonitor();
            }
            return _instance;
        }

        /// <summary>Remembers the foreground window unless it belongs to this program.</summary>
        public void GetActiveWindow()
        {
            IntPtr hwnd = GetForegroundWindow();
            // Windows of this process are skipped so that clicking this program doesn't replace
            // the window the user was working in. A zero handle is skipped too.
            if (hwnd != IntPtr.Zero && CollectSearch.win32.GetWindowProcessID((int)hwnd) != Process.GetCurrentProcess().Id)
            {
                _activeWindow = hwnd;
            }
        }

        /// <summary>
        /// The capture document for saveType: mail from Outlook, a document from Excel, the clipboard, a dropped
        /// file or an application window through the window capture, and web content through the capture of
        /// the browser the user was in (dropped web content with no such browser or no address through IE's).
        /// Null when the remembered window can't give what saveType asks for.
        /// </summary>
        public CaptureDocument GetActiveApplication(IntPtr mainWnd, bool refreshWindow, Global.SaveTypes saveType, bool useDrop, string dropLink, string dropHtml)
        {
            if (refreshWindow)
            {
                GetActiveWindow();
            }
            // The caller's main window counts as no window.
            IntPtr hwnd = _activeWindow == mainWnd ? IntPtr.Zero : _activeWindow;
            string program = "";
            if (hwnd != IntPtr.Zero)
            {
                try
                {
                    // Process names come without .exe and are lowercased, for example firefox, to
                    // match the comparisons below.
                    program = Process.GetProcessById(CollectSearch.win32.GetWindowProcessID((int)hwnd)).ProcessName.ToLower();
                }
                catch (ArgumentException)
                {
                    // GetProcessById throws ArgumentException when no such process is running; the
                    // window is then dropped and program stays empty.
                    hwnd = IntPtr.Zero;
                }
            }
            // Drop data is ignored unless useDrop is set, so the browser path reads the window
            // instead.
            if (!useDrop)
            {
                dropLink = null;
                dropHtml = null;
            }

            CaptureDocument document = null;
            switch (saveType)
            {
                case Global.SaveTypes.OUTLOOK_EMAIL_SAVE:
                case Global.SaveTypes.DROP_MEMORY_FIRST:
                    // Mail captures don't need a remembered window, so the handle may be zero.
                    document = new CaptureOutLookDocument((int)hwnd);
                    break;
                case Global.SaveTypes.OFFICEDOC_CAPTURE:
                    // Only Excel is handled; any other program gives null.
                    if (program == "excel")
                    {
                        document = new CaptureExcelDocument((int)hwnd);
                    }
                    break;
                case Global.SaveTypes.APP_SCREEN_CAPTURE:
                    if (hwnd != IntPtr.Zero)
                    {
                        document = new CaptureApplScreen(hwnd);
                    }
                    break;
                case Global.SaveTypes.CLIP_AREA:
                case Global.SaveTypes.CLIPBOARD_PICTURE:
                case Global.SaveTypes.CLIPBOARD_CITATION:
                case Global.SaveTypes.DROP_FILE:
                case Global.SaveTypes.DROP_MEDIA:
                case Global.SaveTypes.AUDIO_CLIP:
                    // These types save from the clipboard or a drop, so a zero handle is accepted.
                    document = new CaptureApplScreen(hwnd);
                    break;
                case Global.SaveTypes.DROP_PICTURE:
                    // Dropped markup means web content; a drop without markup is treated as a
                    // file.
                    document = dropHtml != null ? GetBrowserDocument(hwnd, program, dropLink, true) : new CaptureApplScreen(hwnd);
                    break;
                case Global.SaveTypes.DROP_CITATION:
                    document = dropLink != null ? GetBrowserDocument(hwnd, program, dropLink, true) : new CaptureApplScreen(hwnd);
                    break;
                default:
                    // Content counts as dropped when the drop brought either a link or markup.
                    document = GetBrowserDocument(hwnd, program, dropLink, dropLink != null || dropHtml != null);
                    break;
            }

            if (document != null)
            {
                document.ApplicationHandle = hwnd;
                document.ApplicationName = program;
            }
            return document;
        }

        /// <summary>
        /// The capture of the browser program showing the page at url (for content not dropped: the address and
        /// title the browser window shows).
        /// </summary>
        private CaptureDocument GetBrowserDocument(IntPtr hwnd, string program, string url, bool dropped)
        {
            string title = url;
            if (!dropped)
            {
                if (hwnd == IntPtr.Zero)
                {
                    return null;
                }
                url = GetBrowserUrl(hwnd);
                title = GetWindowTitle(hwnd);
                // The program's name follows the last " - " or em-dash separator, so News -
                // Mozilla Firefox becomes News. A separator at index 0 is ignored, so the title is
                // never cut to nothing.
                int programNameStart = Math.Max(title.LastIndexOf(" - "), title.LastIndexOf(" \u2014 "));
                if (programNameStart > 0)
                {
                    title = title.Substring(0, programNameStart);
                }
            }

            if (url != null && program == "firefox")
            {
                return new CaptureFireFoxDocument(hwnd, url, title);
            }
            if (url != null && program == "chrome")
            {
                return new CaptureChromeDocument(hwnd, url, title);
            }
            if (url != null && program == "opera")
            {
                return new CaptureOperaDocument(hwnd, url, title);
            }
            // Dropped content from any other program, or with no address, falls to IE's capture,
            // whose constructor accepts a null address.
            if ((url != null && program == "iexplore") || dropped)
            {
                return new CaptureIEDocument(hwnd, url, title);
            }
            return null;
        }

        /// <summary>The address in the browser window's address box, or null.</summary>
        private static string GetBrowserUrl(IntPtr hwnd)
        {
            try
            {
                // The first edit control among the window's descendants is taken to be the address
                // box.
                AutomationElement addressBox = AutomationElement.FromHandle(hwnd).FindFirst(TreeScope.Descendants,
                    new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Edit));
                object pattern;
                if (addressBox != null && addressBox.TryGetCurrentPattern(ValuePattern.Pattern, out pattern))
                {
                    string url = ((ValuePattern)pattern).Current.Value;
                    if (url.Length > 0)
                    {
                        return url.Contains("://") ? url : "http://" + url;
                    }
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
            return null;
        }

        public static string GetWindowTitle(IntPtr hwnd)
        {
            // Titles longer than 511 characters are cut off; a failed call returns an empty
            // string.
            StringBuilder title = new StringBuilder(512);
            GetWindowText(hwnd, title, title.Capacity);
            return title.ToString();
        }
    }
}
