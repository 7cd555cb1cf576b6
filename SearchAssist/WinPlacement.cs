/*
 * Saves and restores a window's placement through user32 GetWindowPlacement and SetWindowPlacement
 * and a per-user configuration section named "WindowPlacement/" plus the window's name.
 * WriteWindowPlacement copies the native structure into a WindowPlacementSection, creating the
 * section group and section on first save. ReadWindowPlacement copies the stored values back,
 * turns minimized or hidden states into normal, clamps the normal rectangle into the monitor's
 * working area, then applies it. The handle and name given to the constructor key both calls, so
 * each window needs its own name.
 */
using System;
using System.Runtime.InteropServices;
using System.Configuration;
using System.Windows;

namespace SearchAssist
{
    class WinPlacement
    {

        enum WinPlaceFlags
        {
            WPF_SETMINPOSITION = 0x0001,
            WPF_RESTORETOMAXIMIZED = 0x0002,
            WPF_ASYNCWINDOWPLACEMWNT = 0x0004,
        }

        /// <summary>
        /// Mirror the Win32 SW_ show commands; ReadWindowPlacement compares the stored showCmd
        /// against them.
        /// </summary>
        enum WinPlaceShowFlags
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
        }

        /// <summary>
        /// Passed by reference to user32, so the field order and int sizes must match the native
        /// WINDOWPLACEMENT layout.
        /// </summary>
        [Serializable]
        private struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public int showCmd;
            public POINT minPosition;
            public POINT maxPosition;
            public RECT normalPosition;
        }

        [Serializable]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }
        }

        [Serializable]
        private struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        IntPtr m_HWnd;

        string m_name;

        public WinPlacement(IntPtr HWnd, string name)
        {
            m_HWnd = HWnd;
            m_name = name;
        }

        public void WriteWindowPlacement()
        {
            WINDOWPLACEMENT wndPos = new WINDOWPLACEMENT();
            try
            {
                GetWindowPlacement(m_HWnd, out wndPos);

                WindowPlacementSection ws = null;
                // PerUserRoamingAndLocal opens the local-user configuration file, which is merged
                // with the roaming and machine levels.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                ws = config.GetSection("WindowPlacement/" + m_name) as WindowPlacementSection;

                if (ws == null)
                {
                    ws = new WindowPlacementSection();

                    ws.flags = wndPos.flags;
                    ws.showCmd = wndPos.showCmd;
                    ws.minPositionX = wndPos.minPosition.X;
                    ws.minPositionY = wndPos.minPosition.Y;
                    ws.maxPositionX = wndPos.maxPosition.X;
                    ws.maxPositionY = wndPos.maxPosition.Y;
                    ws.normalPosition_Left = wndPos.normalPosition.Left;
                    ws.normalPosition_Top = wndPos.normalPosition.Top;
                    ws.normalPosition_Right = wndPos.normalPosition.Right;
                    ws.normalPosition_Bottom = wndPos.normalPosition.Bottom;

                    // MachineToLocalUser lets the section be defined in the local-user file;
                    // ForceSave makes it written even when no value changed.
                    ws.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
                    ws.SectionInformation.ForceSave = true;

                    // The section group is created only once; later windows add their sections to
                    // the same group.
                    if (config.SectionGroups["WindowPlacement"] == null)
                    {
                        ConfigurationSectionGroup configGroup = new ConfigurationSectionGroup();
                        config.SectionGroups.Add("WindowPlacement", configGroup);
                    }

                    config.SectionGroups["WindowPlacement"].Sections.Add(m_name, ws);
                }
                else
                {
                    ws.flags = wndPos.flags;
                    ws.showCmd = wndPos.showCmd;
                    ws.minPositionX = wndPos.minPosition.X;
                    ws.minPositionY = wndPos.minPosition.Y;
                    ws.maxPositionX = wndPos.maxPosition.X;
                    ws.maxPositionY = wndPos.maxPosition.Y;
                    ws.normalPosition_Left = wndPos.normalPosition.Left;
                    ws.normalPosition_Top = wndPos.normalPosition.Top;
                    ws.normalPosition_Right = wndPos.normalPosition.Right;
                    ws.normalPosition_Bottom = wndPos.normalPosition.Bottom;

                    ws.SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
                    ws.SectionInformation.ForceSave = true;
                }

                // Modified mode writes only the sections and values that changed.
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (System.Configuration.ConfigurationErrorsException ex)
            {
                // BareMessage leaves out the file name and line number that Message would include.
                MessageBox.Show(ex.BareMessage, "Configuration Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.InvalidOperationException ex)
            {
                MessageBox.Show(ex.Message, "Configuration Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void ReadWindowPlacement()
        {
            WINDOWPLACEMENT wndPos = new WINDOWPLACEMENT();
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                WindowPlacementSection ws = config.GetSection("WindowPlacement/" + m_name) as WindowPlacementSection;

                if (ws != null)
                {
                    wndPos.flags = ws.flags;
                    wndPos.showCmd = ws.showCmd;
                    wndPos.minPosition.X = ws.minPositionX;
                    wndPos.minPosition.Y = ws.minPositionY;
                    wndPos.maxPosition.X = ws.maxPositionX;
                    wndPos.maxPosition.Y = ws.maxPositionY;
                    wndPos.normalPosition.Left = ws.normalPosition_Left;
                    wndPos.normalPosition.Top = ws.normalPosition_Top;
                    wndPos.normalPosition.Right = ws.normalPosition_Right;
                    wndPos.normalPosition.Bottom = ws.normalPosition_Bottom;

                    // SetWindowPlacement needs length set to the structure's size.
                    wndPos.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));

                    // A window saved as minimized or hidden is restored as a normal window so it
                    // reopens visible; maximized and other states are kept.
                    if ((wndPos.showCmd == (int)WinPlaceShowFlags.SW_SHOWMINIMIZED) || (wndPos.showCmd == (int)WinPlaceShowFlags.SW_HIDE))
                        wndPos.showCmd = (int)WinPlaceShowFlags.SW_SHOWNORMAL;

                    // Rectangle takes a width and height, so they are derived from the stored
                    // edges. IsEmpty is true only when position and size are all zero, so a
                    // section still holding the default zeros is never applied.
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(wndPos.normalPosition.Left, wndPos.normalPosition.Top, wndPos.normalPosition.Right - wndPos.normalPosition.Left, wndPos.normalPosition.Bottom - wndPos.normalPosition.Top);

                    if (!rect.IsEmpty)
                    {
                        // GetWorkingArea returns the working area of the monitor that holds the
                        // rectangle, excluding taskbars.
                        System.Drawing.Rectangle workingRect = System.Windows.Forms.Screen.GetWorkingArea(rect);

                        // Each edge test uses the unadjusted rect, and the saved width and height
                        // are kept where they fit, otherwise the window is cut to the working
                        // area. Example: working area 0,0 to 1920,1040 and a saved window from
                        // left 1500 to right 2300 (width 800) becomes right 1920, left 1120.
                        if (!workingRect.Contains(rect))
                        {
                            int height = wndPos.normalPosition.Bottom - wndPos.normalPosition.Top;
                            int width = wndPos.normalPosition.Right - wndPos.normalPosition.Left;

                            if (rect.Left < workingRect.Left)
                            {
                                wndPos.normalPosition.Left = workingRect.Left;
                                if ((wndPos.normalPosition.Left + width) < workingRect.Right)
                                    wndPos.normalPosition.Right = wndPos.normalPosition.Left + width;
                                else
                                    wndPos.normalPosition.Right = workingRect.Right;
                            }
                            if (rect.Top < workingRect.Top)
                            {
                                wndPos.normalPosition.Top = workingRect.Top;
                                if ((wndPos.normalPosition.Top + height) < workingRect.Bottom)
                                    wndPos.normalPosition.Bottom = wndPos.normalPosition.Top + height;
                                else
                                    wndPos.normalPosition.Bottom = workingRect.Bottom;

                            }
                            if (rect.Right > workingRect.Right)
                            {
                                wndPos.normalPosition.Right = workingRect.Right;
                                if ((wndPos.normalPosition.Right - width) > workingRect.Left)
                                    wndPos.normalPosition.Left = wndPos.normalPosition.Right - width;
                                else
                                    wndPos.normalPosition.Left = workingRect.Left;

                            }
                            if (rect.Bottom > workingRect.Bottom)
                            {
                                wndPos.normalPosition.Bottom = workingRect.Bottom;
                                if ((wndPos.normalPosition.Bottom - height) > workingRect.Top)
                                    wndPos.normalPosition.Top = wndPos.normalPosition.Bottom - height;
                                else
                                    wndPos.normalPosition.Top = workingRect.Top;
                            }
                        }

                        SetWindowPlacement(m_HWnd, ref wndPos);
                    }
                }
            }

            catch (System.Configuration.ConfigurationErrorsException)
            {
                MessageBox.Show("Could not read configuration !", "Configuration Read Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.InvalidOperationException ex)
            {
                MessageBox.Show(ex.Message, "Configuration Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Each property is stored in the base ConfigurationSection's value bag under its attribute
        /// name and read back by casting to int.
        /// </summary>
        sealed class WindowPlacementSection : System.Configuration.ConfigurationSection
        {
            [System.Configuration.ConfigurationPropertyAttribute("flags", DefaultValue = 0, IsRequired = true, IsKey = true)]
            public int flags
            {
                get
                {
                    return ((int)(this["flags"]));
                }
                set
                {
                    this["flags"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("showCmd", DefaultValue = 0, IsRequired = true, IsKey = true)]
            public int showCmd
            {
                get
                {
                    return ((int)(this["showCmd"]));
                }
                set
                {
                    this["showCmd"] = value;
                }
            }

            /// <summary>
            /// The four min and max position values default to -1 when absent; the flags, show
            /// command and normal edges default to 0.
            /// </summary>
            [System.Configuration.ConfigurationPropertyAttribute("minPositionX", DefaultValue = -1, IsRequired = true, IsKey = true)]
            public int minPositionX
            {
                get
                {
                    return ((int)(this["minPositionX"]));
                }
                set
                {
                    this["minPositionX"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("minPositionY", DefaultValue = -1, IsRequired = true, IsKey = true)]
            public int minPositionY
            {
                get
                {
                    return ((int)(this["minPositionY"]));
                }
                set
                {
                    this["minPositionY"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("maxPositionX", DefaultValue = -1, IsRequired = true, IsKey = true)]
            public int maxPositionX
            {
                get
                {
                    return ((int)(this["maxPositionX"]));
                }
                set
                {
                    this["maxPositionX"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("maxPositionY", DefaultValue = -1, IsRequired = true, IsKey = true)]
            public int maxPositionY
            {
                get
                {
                    return ((int)(this["maxPositionY"]));
                }
                set
                {
                    this["maxPositionY"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("normalPosition_Left", DefaultValue = 0, IsRequired = true, IsKey = true)]
            public int normalPosition_Left
            {
                get
                {
                    return ((int)(this["normalPosition_Left"]));
                }
                set
                {
                    this["normalPosition_Left"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("normalPosition_Top", DefaultValue = 0, IsRequired = true, IsKey = true)]
            public int normalPosition_Top
            {
                get
                {
                    return ((int)(this["normalPosition_Top"]));
                }
                set
                {
                    this["normalPosition_Top"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("normalPosition_Right", DefaultValue = 0, IsRequired = true, IsKey = true)]
            public int normalPosition_Right
            {
                get
                {
                    return ((int)(this["normalPosition_Right"]));
                }
                set
                {
                    this["normalPosition_Right"] = value;
                }
            }

            [System.Configuration.ConfigurationPropertyAttribute("normalPosition_Bottom", DefaultValue = 0, IsRequired = true, IsKey = true)]
            public int normalPosition_Bottom
            {
                get
                {
                    return ((int)(this["normalPosition_Bottom"]));
                }
                set
                {
                    this["normalPosition_Bottom"] = value;
                }
            }
        }
    }


}
