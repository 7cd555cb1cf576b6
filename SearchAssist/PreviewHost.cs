/*
 * Wraps a native preview window, created through Shell_PreviewFileClass, as a WPF HwndHost so it
 * can sit inside a WPF window. The constructor creates the native window at once against the given
 * parent and bounds. BuildWindowCore only hands that existing handle to WPF, and DestroyWindowCore
 * destroys it. Tab handling runs both ways: TabIntoCore moves focus into the preview, and the
 * message hook passes Tab presses back out to WPF's next tab stop.
 */
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Input;
using System;
using SylaTix;

namespace SearchAssist
{
    public class PreviewHost : HwndHost
    {
        public Shell_PreviewFileClass m_Preview;
        public HandleRef m_PreviewParent;
        /// <summary>
        /// These are the left, top, right and bottom bounds that are passed to CreatePreviewWindow.
        /// </summary>
        public int m_Left;
        public int m_Top;
        public int m_Right;
        public int m_Bottom;
        public IntPtr m_hwndHostHandle = IntPtr.Zero;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool DestroyWindow(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int PostMessage(IntPtr hWnd, 
                                              int wMsg,
                                              int wParam,
                                              int lParam);

        public PreviewHost(HandleRef parent, int iL, int iT, int iR, int iB)
        {
            m_Left = iL;
            m_Top = iT;
            m_Right = iR;
            m_Bottom = iB;
            m_Preview = new Shell_PreviewFileClass();
            m_PreviewParent = parent;
            MessageHook += PreviewHost_MessageHook;

            // CreatePreviewWindow returns the new window handle as an int, which is wrapped here
            // as an IntPtr for BuildWindowCore and the focus code.
            m_hwndHostHandle = new IntPtr(m_Preview.CreatePreviewWindow(
                                          parent.Handle.ToInt32(), //Parent Handle
                                          m_Left,
                                          m_Top,
                                          m_Right,
                                          m_Bottom));
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // The hwndParent that WPF supplies is not used here, because the window was already
            // parented in the constructor.
            return new HandleRef(this, m_hwndHostHandle);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }

        protected override bool TabIntoCore(TraversalRequest request)
        {
            // Focus goes into the native window only while a preview is loaded. Returning false
            // lets WPF move on to the next element.
            if (m_Preview.HasPreview() == true)
            {
                PostMessage(m_hwndHostHandle, 0x0007 // WM_SETFOCUS
                                            , 0
                                            , 0);

                return true; //We handled focus mgmt
            }
            else
            {
                return false; // We did not handle focus
            }
        }

        private IntPtr PreviewHost_MessageHook(IntPtr hwnd, int msg, System.IntPtr wParam, IntPtr lParam, ref bool handled)
        {

            if (msg == 0x0100) // WM_KEYDOWN
            {
                if (wParam.ToInt32() == 0x09) // TAB
                {
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    IKeyboardInputSink keyboardSink = this;
                    // Hands focus back to WPF, which moves it to the next tab stop after this
                    // host.
                    keyboardSink.KeyboardInputSite.OnNoMoreTabStops(tRequest);

                    handled = true;

                    return IntPtr.Zero;
                }
            }

            // All other messages, including non-Tab keys, pass through unhandled.
            handled = false;
            return IntPtr.Zero;
        }
    }
}
