/*
 * Maps a window handle to the process that owns it through user32's GetWindowThreadProcessId, then
 * opens that process with Process.GetProcessById to read its name.
 */
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows;

namespace CollectSearch
{
    class GetAppName
    {
        public GetAppName(int hwnd)
        {
            int id = win32.GetWindowProcessID(hwnd);
            using (Process pro = Process.GetProcessById(id))//等价与在进程管理器中的进程名
            {
                string d = pro.ProcessName;
            }
        }
    }

    class win32
    {
        [DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
        private static extern uint GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);

        /// <summary>
        /// 通过一个窗体获取进程 id 只用于WPF、win32 下进程管理器中显示的进程名字并非进程真正名字
        /// </summary>
        /// <param name="hwnd">窗口id</param>
        /// <returns></returns>
        public static int GetWindowProcessID(int hwnd)
        {
            int id = 1;
            // The native return value, which is the thread id, is discarded; only the process id
            // written to the out parameter is returned.
            GetWindowThreadProcessId(hwnd, out id);
            return id;
        }

    }
}
