/*
 * Sets and reads the Windows taskbar's auto-hide and always-on-top state through the shell's
 * appbar API. Both methods fill an APPBARDATA with its own size and with the taskbar window, found
 * by its class name Shell_TrayWnd. They then send the message with SHAppBarMessage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Runtime.InteropServices;

namespace TelneRex
{
    class TaskbarHandler
    {
        /// <summary>
        /// Mirrors the native appbar structure, which is passed by reference; cbSize must hold its
        /// marshalled size.
        /// </summary>
        public struct APPBARDATA
        {
            public uint cbSize;
            public IntPtr hWnd;
            public uint uCallbackMessage;
            public uint uEdge;
            public System.Drawing.Rectangle rc;
            public int lParam;
        }
        /// <summary>
        /// The values 0 to 10 follow the declaration order and must match the native ABM_ message
        /// numbers, so members cannot be reordered or inserted.
        /// </summary>
        public enum AppBarMessages
        {
            New,
            Remove,
            QueryPos,
            SetPos,
            GetState,
            GetTaskBarPos,
            Activate,
            GetAutoHideBar,
            SetAutoHideBar,
            WindowPosChanged,
            SetState,
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);

 
        [DllImport("shell32.dll")]

        public static extern UInt32 SHAppBarMessage(uint dwMessage, ref APPBARDATA pData);

        // The TaskBar States 

        public enum AppBarStates
        {
            /// <summary>
            /// Bit flags for the appbar state; SetTaskbarState passes them in lParam.
            /// </summary>
            AutoHide = 0x01,
            AlwaysOnTop = 0x02, 
        }

        // The set method 

        public void SetTaskbarState(AppBarStates option)
        {
            APPBARDATA msgData = new APPBARDATA();
            msgData.cbSize = (uint)Marshal.SizeOf(msgData);

            msgData.hWnd = FindWindow("Shell_TrayWnd", null);
            msgData.lParam = (int)option;
            // SetState replaces the whole state, so passing AutoHide alone also clears
            // always-on-top.
            SHAppBarMessage((UInt32)AppBarMessages.SetState, ref msgData);
        }

        // The get method 

        public AppBarStates GetTaskbarState()
        {
            APPBARDATA msgData = new APPBARDATA();
            msgData.cbSize = (uint)Marshal.SizeOf(msgData);

            msgData.hWnd = FindWindow("Shell_TrayWnd", null);
            // The returned bits are cast directly, so 0 (neither flag) or 3 (both) come back as
            // unnamed enum values.
            return (AppBarStates)SHAppBarMessage((UInt32)AppBarMessages.GetState, ref msgData);
        }
    }
}
