/*
 * Lets the user pick one shell file type from a list and hands back its extension and description
 * through two public string fields that the caller reads after the window closes. The list is a
 * sorted, filtered view over MainWindow's shared types list. Clicking a column header picks the
 * sort column and toggles its direction, and that column also decides which field the type-ahead
 * filter matches. Key presses build the filter one character at a time. Each edit refreshes the
 * view so only items whose chosen field starts with the filter, ignoring case, remain. Window
 * placement is restored on load and saved on close under the same key, and a double-click on the
 * list header vetoes the next close attempt.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Data;
using System.Runtime.InteropServices;

using System.Windows.Forms;

namespace SearchAssist
{
    /// <summary>
    /// Interaction logic for BrowseFileTypesWindow.xaml
    /// </summary>
    public partial class BrowseFileTypesWindow : System.Windows.Window
    {
        // Public fields
        // Sorted and filtered view source of the shell types shown in the listview
        public CollectionViewSource m_TypesLtvVwSrc;

        // Private fields
        // Boolean indicating window closing mechasnm should be cancelled since closing was initiated 
        // by double clicking on the ltv header and not by the mouse selection on the menu item or mouse double-clicking on the titlebar thumb
        private bool m_CancelCloseIfTried;

        // Boolean indicating shift key is down
        private bool m_ShiftKeyDown;

        // Enum listing columns in the listview
        private enum SelectedColumns
        {
            /// <summary>
            /// These values double as indexes into the GridView's Columns collection, so their
            /// order must match the column order: Extension is column 0 and Description is column
            /// 1.
            /// </summary>
            Extension = 0,
            Description = 1
        };

        /// <summary>
        /// Left at its default, which is Extension because that member's value is 0; this matches
        /// the ascending Extension sort set up in the constructor. Besides marking the sort column,
        /// it decides which field the filter handler compares against.
        /// </summary>
        private SelectedColumns m_SelectedColumn;

        // Declare external functions
        [DllImport("user32.dll", EntryPoint = "GetKeyState", CharSet = CharSet.Auto)]
        public static extern short GetKeyState(int keyCode);

        // Public fields
        // Selected file extension to return to the grid's file type button
        public String m_SelectedExt = String.Empty;

        // Selected file description to return to the grid's file type button
        public String m_SelectedDesc = String.Empty;

        // Filter
        private String m_Filter = String.Empty;

        /// <summary>
        /// Builds the view and hooks the filter before assigning it to the list view, so the list
        /// shows sorted items from the first layout. The Extension header gets the
        /// selected-ascending template to match the initial sort and the default m_SelectedColumn.
        /// </summary>
        public BrowseFileTypesWindow()
        {
            InitializeComponent();

            // Create a sorted, filtered list
            m_TypesLtvVwSrc = new CollectionViewSource();
            // The view sits over the list held by MainWindow; sorting and filtering happen in the
            // view and do not reorder or remove items in that list.
            m_TypesLtvVwSrc.Source = MainWindow.m_ShellTypesList;
            // "Extension" is matched by name against a property of the items, so it must stay in
            // step with the Shell_TypeInfo property name; the header handlers rely on the same
            // property names.
            m_TypesLtvVwSrc.SortDescriptions.Add(new SortDescription("Extension", ListSortDirection.Ascending));
            // The handler runs for each item whenever the view refreshes; because m_Filter starts
            // empty, every item is accepted at first.
            m_TypesLtvVwSrc.Filter += new FilterEventHandler(Shell_TypesCollectionViewSource_Filter);

            // Add list to lv
            m_TypesLtv.ItemsSource = m_TypesLtvVwSrc.View;

            // Get grid view
            GridView gridView = (GridView)m_TypesLtv.View;

            // Header of the sorted column
            gridView.Columns[(int)SelectedColumns.Extension].HeaderTemplate = (DataTemplate)this.Resources["ExtensionHdrSelectedAsc"];

            // Focus list view
            m_TypesLtv.Focus();
        }

        // Event handler for window loaded
        void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Settings for window
            SearchAssist.Properties.Settings appSettings = new Properties.Settings();

            // Use Software Rendering - default: hardware
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            // Done in Loaded rather than the constructor because the presentation source and its
            // window handle exist only once the window has been shown.
            HwndTarget hwndTarget = hwndSource.CompositionTarget;
            // The setting is read fresh each time the window loads, so a change takes effect the
            // next time this window opens.
            if (appSettings.s_SoftwareRendering)
            {
                hwndTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            else
            {
                hwndTarget.RenderMode = RenderMode.Default;
            }

            // Set locations for windows
            WindowInteropHelper oWindowID = new WindowInteropHelper(this);
            {
                // The "Types" key must match the one used in OnClosing, so that the placement
                // saved on close is the one restored here.
                WinPlacement winPlacement = new WinPlacement(oWindowID.Handle, "Types");
                winPlacement.ReadWindowPlacement();
            }
        }

        // On click cancel
        void OnClickCancel(object sender, System.Windows.RoutedEventArgs e)
        {
            // Leaves m_SelectedExt and m_SelectedDesc untouched, so the caller sees String.Empty
            // unless they were set earlier.
            Close();
        }

        // On click ok
        void OnClickOK(object sender, System.Windows.RoutedEventArgs e)
        {
            // The as-cast yields null when no row is selected. In that case both fields keep their
            // previous values and the window still closes, so an empty result means no choice was
            // made.
            Shell_TypeInfo typeInfo = m_TypesLtv.SelectedItem as Shell_TypeInfo;
            if (typeInfo != null)
            {
                m_SelectedExt = typeInfo.Extension;
                m_SelectedDesc = typeInfo.Description;
            }

            Close();
        }

        // On double click type listview
        void OnDoubleClick_TypesLtv(object sender, MouseButtonEventArgs e)
        {
            Shell_TypeInfo typeInfo = m_TypesLtv.SelectedItem as Shell_TypeInfo;
            if (typeInfo != null)
            {
                // Mirrors OnClickOK, so a double-click on the list chooses the selected type and
                // closes. With nothing selected it closes the same way Cancel does.
                m_SelectedExt = typeInfo.Extension;
                m_SelectedDesc = typeInfo.Description;
            }

            Close();
        }

        // On double click of LTV header
        private void OnDoubleClick_TypesLtvHeader(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // OnClosing consumes this flag: it cancels the next close attempt once and clears the
            // flag.
            m_CancelCloseIfTried = true;
            // Marks the double-click as handled so it is not routed any further.
            e.Handled = true;
        }

        // On Closing window
        void OnClosing(object sender, CancelEventArgs e)
        {
            // A vetoed close returns before the placement is written, so placement is saved only
            // when the window really closes.
            if (m_CancelCloseIfTried == true)
            {
                m_CancelCloseIfTried = false;
                e.Cancel = true;
                return;
            }

            // Set locations for windows
            WindowInteropHelper oWindowID = new WindowInteropHelper(this);
            {
                // Uses the same "Types" key that OnLoaded reads back.
                WinPlacement winPlacement = new WinPlacement(oWindowID.Handle, "Types");
                winPlacement.WriteWindowPlacement();
            }
        }

        // On click of Description listview column header - sort by description
        private void OnClick_DescriptionHeader(object sender, RoutedEventArgs e)
        {
            // The cast expects the list view's View to be the GridView declared for this window;
            // the column indexes come from SelectedColumns.
            GridView gridView = (GridView)m_TypesLtv.View;

            // Clicking the active column again only flips its direction. Clicking the other column
            // switches to it and always starts ascending.
            if (m_SelectedColumn == SelectedColumns.Description)
            {
                // Already clicked description header, so just toggle asc/desc
                if (m_TypesLtvVwSrc.SortDescriptions[0].Direction == ListSortDirection.Ascending)
                {
                    // To descending
                    m_TypesLtvVwSrc.SortDescriptions.Clear();
                    // Every path clears SortDescriptions before adding, so the collection holds
                    // exactly one entry, which is why index 0 above gives the current direction.
                    // Changing the sort description makes the view re-sort.
                    m_TypesLtvVwSrc.SortDescriptions.Add(new SortDescription("Description", ListSortDirection.Descending));
                    // Swaps in the header template from the window resources that matches the new
                    // direction; only this column's header changes because the other is already
                    // unselected.
                    gridView.Columns[(int)SelectedColumns.Description].HeaderTemplate = (DataTemplate)this.Resources["DescriptionHdrSelectedDesc"];
                }
                else
                {
                    // To ascending
                    m_TypesLtvVwSrc.SortDescriptions.Clear();
                    m_TypesLtvVwSrc.SortDescriptions.Add(new SortDescription("Description", ListSortDirection.Ascending));
                    gridView.Columns[(int)SelectedColumns.Description].HeaderTemplate = (DataTemplate)this.Resources["DescriptionHdrSelectedAsc"];
                }

                // Returns before the column-switch code below, so m_SelectedColumn and the other
                // header stay as they are.
                return;
            }

            // Sort by description, in Ascending Order
            m_TypesLtvVwSrc.SortDescriptions.Clear();
            // Example: sorted by Extension descending, a click here gives Description ascending,
            // resets the Extension header to its plain template and sets m_SelectedColumn to
            // Description.
            m_TypesLtvVwSrc.SortDescriptions.Add(new SortDescription("Description", ListSortDirection.Ascending));

            // Description header as selected, extension header not
            gridView.Columns[(int)SelectedColumns.Description].HeaderTemplate = (DataTemplate)this.Resources["DescriptionHdrSelectedAsc"];
            gridView.Columns[(int)SelectedColumns.Extension].HeaderTemplate = (DataTemplate)this.Resources["ExtensionHdr"];

            // Currently selected column
            m_SelectedColumn = SelectedColumns.Description;
        }

        // On click of Extension listview column header - sort by extension
        private void OnClick_ExtHeader(object sender, RoutedEventArgs e)
        {
            GridView gridView = (GridView)m_TypesLtv.View;

            // In a fresh window m_SelectedColumn is already Extension, so the first click on this
            // header toggles straight to descending.
            if (m_SelectedColumn == SelectedColumns.Extension)
            {
                // Already clicked extension header, so just toggle asc/desc
                if (m_TypesLtvVwSrc.SortDescriptions[0].Direction == ListSortDirection.Ascending)
                {
                    // To descending
                    m_TypesLtvVwSrc.SortDescriptions.Clear();
                    // Same toggle as the Description handler, keeping a single sort description at
                    // index 0.
                    m_TypesLtvVwSrc.SortDescriptions.Add(new SortDescription("Extension", ListSortDirection.Descending));
                    gridView.Columns[(int)SelectedColumns.Extension].HeaderTemplate = (DataTemplate)this.Resources["ExtensionHdrSelectedDesc"];
                }
                else
                {
                    // To ascending
                    m_TypesLtvVwSrc.SortDescriptions.Clear();
                    m_TypesLtvVwSrc.SortDescriptions.Add(new SortDescription("Extension", ListSortDirection.Ascending));
                    gridView.Columns[(int)SelectedColumns.Extension].HeaderTemplate = (DataTemplate)this.Resources["ExtensionHdrSelectedAsc"];
                }

                return;
            }

            // Sort by extension, in Ascending Order
            m_TypesLtvVwSrc.SortDescriptions.Clear();
            // Switching back from Description always restarts at ascending, whatever direction
            // Extension had before.
            m_TypesLtvVwSrc.SortDescriptions.Add(new SortDescription("Extension", ListSortDirection.Ascending));

            // Extension header as selected, description header not
            gridView.Columns[(int)SelectedColumns.Extension].HeaderTemplate = (DataTemplate)this.Resources["ExtensionHdrSelectedAsc"];
            // Resets the Description header to its plain template so only one header looks
            // selected.
            gridView.Columns[(int)SelectedColumns.Description].HeaderTemplate = (DataTemplate)this.Resources["DescriptionHdr"];

            // Currently selected column
            m_SelectedColumn = SelectedColumns.Extension;
        }

        // Key down event on browse file types window
        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Test using PInvoke - caps lock key state
            bool bcaplock = (0 != (GetKeyState((int)System.Windows.Forms.Keys.CapsLock) & 0xffff)) ? true : false;

            // previous length of filter
            int previousLength = m_Filter.Length;

            // Only deal with keys that go forward
            switch (e.Key)
            {
                // Clearing the filter shortens it, so the length check below refreshes the view
                // and shows every item again. On an already empty filter Escape changes nothing
                // and is not marked handled.
                case System.Windows.Input.Key.Escape:
                    // Reset back filter if in back mode
                    if (m_Filter != String.Empty)
                    {
                        // Set to empty
                        m_Filter = String.Empty;
                    }
                    break;

                // Keys ignored by the filter
                case System.Windows.Input.Key.Tab:
                // These keys leave the filter unchanged. Because its length stays the same,
                // e.Handled stays false and keys such as Return, Tab, Home and End keep their
                // normal behaviour in the list and window.
                case System.Windows.Input.Key.LineFeed:
                case System.Windows.Input.Key.Clear:
                case System.Windows.Input.Key.Return:
                case System.Windows.Input.Key.Pause:
                case System.Windows.Input.Key.Capital:
                case System.Windows.Input.Key.KanaMode:
                case System.Windows.Input.Key.JunjaMode:
                case System.Windows.Input.Key.FinalMode:
                case System.Windows.Input.Key.HanjaMode:
                case System.Windows.Input.Key.ImeConvert:
                case System.Windows.Input.Key.ImeNonConvert:
                case System.Windows.Input.Key.ImeAccept:
                case System.Windows.Input.Key.ImeModeChange:
                case System.Windows.Input.Key.Prior:
                case System.Windows.Input.Key.Next:
                case System.Windows.Input.Key.End:
                case System.Windows.Input.Key.Home:
                case System.Windows.Input.Key.Left:
                case System.Windows.Input.Key.Right:
                case System.Windows.Input.Key.Select:
                case System.Windows.Input.Key.Print:
                case System.Windows.Input.Key.Execute:
                case System.Windows.Input.Key.Snapshot:
                case System.Windows.Input.Key.Insert:
                case System.Windows.Input.Key.Delete:
                case System.Windows.Input.Key.Help:
                case System.Windows.Input.Key.LWin:
                case System.Windows.Input.Key.RWin:
                case System.Windows.Input.Key.Apps:
                case System.Windows.Input.Key.Sleep:
                case System.Windows.Input.Key.Add:
                case System.Windows.Input.Key.Separator:
                case System.Windows.Input.Key.Subtract:
                case System.Windows.Input.Key.AbntC1:
                case System.Windows.Input.Key.AbntC2:
                case System.Windows.Input.Key.Oem7:
                case System.Windows.Input.Key.Oem8:
                    break;

                // Add characters to filter text expression
                case Key.A:
                case Key.B:
                case Key.C:
                case Key.D:
                case Key.E:
                case Key.F:
                case Key.G:
                case Key.H:
                case Key.I:
                case Key.J:
                case Key.K:
                case Key.L:
                case Key.M:
                case Key.N:
                case Key.O:
                case Key.P:
                case Key.Q:
                case Key.R:
                case Key.S:
                case Key.T:
                case Key.U:
                case Key.V:
                case Key.W:
                case Key.X:
                case Key.Y:
                case Key.Z:
                    // Need to accommodate for caps-lock or shift (capitals) case
                    if (bcaplock || m_ShiftKeyDown)
                    {
                        // Key.ToString gives the upper-case letter name, for example Key.G gives
                        // "G", or "g" after ToLower. Caps lock counts as on when any bit of the
                        // state returned by GetKeyState is set. Caps lock and shift together still
                        // produce upper case.
                        m_Filter += e.Key.ToString();
                    }
                    else
                    {
                        m_Filter += e.Key.ToString().ToLower();
                    }
                    break;

                // Each punctuation key maps to a fixed unshifted and shifted pair, whatever the
                // active keyboard layout. Only the shift flag matters here; caps lock has no
                // effect.
                case Key.Oem3:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '`';
                    }
                    else
                    {
                        m_Filter += '~';
                    }
                    break;

                case Key.D1:
                    // Example: with shift held, D1 adds '!'; without it, '1'.
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '1';
                    }
                    else
                    {
                        m_Filter += '!';
                    }
                    break;

                case Key.D2:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '2';
                    }
                    else
                    {
                        m_Filter += '@';
                    }
                    break;

                case Key.D3:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '3';
                    }
                    else
                    {
                        m_Filter += '#';
                    }
                    break;

                case Key.D4:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '4';
                    }
                    else
                    {
                        m_Filter += '$';
                    }
                    break;

                case Key.D5:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '5';
                    }
                    else
                    {
                        m_Filter += '%';
                    }
                    break;

                case Key.D6:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '6';
                    }
                    else
                    {
                        m_Filter += '^';
                    }
                    break;

                case Key.D7:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '7';
                    }
                    else
                    {
                        m_Filter += '&';
                    }
                    break;

                case Key.D8:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '8';
                    }
                    else
                    {
                        m_Filter += '*';
                    }
                    break;

                case Key.D9:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '9';
                    }
                    else
                    {
                        m_Filter += '(';
                    }
                    break;

                case Key.D0:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '0';
                    }
                    else
                    {
                        m_Filter += ')';
                    }
                    break;

                case Key.OemMinus:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '-';
                    }
                    else
                    {
                        m_Filter += '_';
                    }
                    break;

                case Key.OemPlus:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '=';
                    }
                    else
                    {
                        m_Filter += '+';
                    }
                    break;

                case Key.OemComma:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += ',';
                    }
                    else
                    {
                        m_Filter += '<';
                    }
                    break;

                case Key.OemPeriod:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '.';
                    }
                    else
                    {
                        m_Filter += '>';
                    }
                    break;

                case Key.Oem1:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += ';';
                    }
                    else
                    {
                        m_Filter += ':';
                    }
                    break;

                case Key.Oem5:
                // Both Oem5 and Oem102 produce the backslash and pipe pair.
                case Key.Oem102:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '\\';
                    }
                    else
                    {
                        m_Filter += '|';
                    }
                    break;

                case Key.Oem4:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '[';
                    }
                    else
                    {
                        m_Filter += '{';
                    }
                    break;

                case Key.Oem6:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += ']';
                    }
                    else
                    {
                        m_Filter += '}';
                    }
                    break;

                case Key.Oem2:
                    if (m_ShiftKeyDown == false)
                    {
                        m_Filter += '/';
                    }
                    else
                    {
                        m_Filter += '?';
                    }
                    break;

                case Key.LeftShift:
                    // Pressing shift adds no character. It only sets the flag, which stays true
                    // until OnKeyUp sees a shift key released, so keys typed meanwhile take their
                    // shifted form.
                    m_ShiftKeyDown = true;
                    break;

                case Key.Space:
                    // Space is added whatever the shift state.
                    m_Filter += ' ';
                    break;

                case Key.RightShift:
                    // Right shift sets the same flag as left shift.
                    m_ShiftKeyDown = true;
                    break;

                case Key.NumPad1:
                    // With shift held, numpad digits add nothing and the filter is left as it was.
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '1';
                    break;

                case Key.NumPad2:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '2';
                    break;

                case Key.NumPad3:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '3';
                    break;

                case Key.NumPad4:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '4';
                    break;

                case Key.NumPad5:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '5';
                    break;

                case Key.NumPad6:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '6';
                    break;

                case Key.NumPad7:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '7';
                    break;

                case Key.NumPad8:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '8';
                    break;

                case Key.NumPad9:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '9';
                    break;

                case Key.NumPad0:
                    if (m_ShiftKeyDown == true)
                    {
                        break;
                    }
                    m_Filter += '0';
                    break;

                case Key.Multiply:
                    // The numpad operators are added whatever the shift state. Add and Subtract
                    // are among the ignored keys above.
                    m_Filter += '*';
                    break;

                case Key.Divide:
                    m_Filter += '/';
                    break;

                case Key.Decimal:
                    m_Filter += '.';
                    break;

                case Key.Up:
                case Key.Down:
                    // Set focus to list view
                    m_TypesLtv.Focus();
                    break;

                // Delete characters to filter text expression
                case System.Windows.Input.Key.Back:
                    // Example: "abc" becomes "ab". A one-character or empty filter becomes
                    // String.Empty, so Backspace on an empty filter changes nothing and is not
                    // marked handled.
                    if (m_Filter.Length > 1)
                    {
                        m_Filter = m_Filter.Substring(0, m_Filter.Length - 1);
                    }
                    else
                    {
                        m_Filter = String.Empty;
                    }
                    break;
            }

            // Refresh the view of the types list
            int newLength = m_Filter.Length;
            // Every edit above adds one character, removes one or clears the filter, so a change
            // in length detects any edit. Only then is the text shown, the view refreshed and the
            // key marked handled.
            if (previousLength != newLength)
            {
                // Show new filter
                m_FilterTextBlock.Text = m_Filter;

                // Apply filter
                ListCollectionView collectionView = m_TypesLtv.ItemsSource as ListCollectionView;
                // Refresh runs the filter handler again for every item. The as-cast expects the
                // view assigned in the constructor to be a ListCollectionView.
                collectionView.Refresh();

                // Mark key handled
                e.Handled = true;
            }

            // Select first item
            if (m_TypesLtv.Items.Count > 0)
            {
                // Runs after every key, changed filter or not. When items remain and none is
                // selected, the first one is selected so OK has something to return. An existing
                // selection is left as it is.
                if (m_TypesLtv.SelectedItems.Count == 0)
                {
                    m_TypesLtv.SelectedIndex = 0;
                }
            }
        }

        // Filter shell_types collect
        private void Shell_TypesCollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            // An empty filter accepts every item, which also brings back the full list after
            // Escape or Backspace clears it.
            if (m_Filter == String.Empty)
            {
                e.Accepted = true;
                return;
            }

            // Default to not accepted
            e.Accepted = false;

            // e.Item is each element of the source list; it is cast so its Extension and
            // Description can be read.
            Shell_TypeInfo typeInfo = e.Item as Shell_TypeInfo;
            if (m_SelectedColumn == SelectedColumns.Description)
            {
                // A case-insensitive prefix match that compares the item's first min(item length,
                // filter length) characters with the whole filter. Example: filter "ab" and
                // Description "Abc file" gives "Ab", and "AB" equals "AB", so the item is
                // accepted. Description "A" gives "A", which is not "AB", so an item shorter than
                // the filter never matches.
                if (typeInfo.Description.Substring(0, (typeInfo.Description.Length < m_Filter.Length) ? typeInfo.Description.Length : m_Filter.Length).ToUpper() == m_Filter.ToUpper())
                {
                    // Match
                    e.Accepted = true;
                }
            }
            else
            {
                // Same prefix match on Extension, used whenever the active column is Extension,
                // including the default state.
                if (typeInfo.Extension.Substring(0, (typeInfo.Extension.Length < m_Filter.Length) ? typeInfo.Extension.Length : m_Filter.Length).ToUpper() == m_Filter.ToUpper())
                {
                    // Match
                    e.Accepted = true;
                }
            }
        }

        // key up event handler
        private void OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Shift key - capitals
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                // Releasing either shift key clears the flag, even if the other shift key is still
                // held down.
                if (m_ShiftKeyDown == true)
                {
                    m_ShiftKeyDown = false;
                }
            }
        }

        // Handler for help button
        void OnClickHelp(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the help file at a relative path at the given topic id, with no parent control
            // (null).
            Help.ShowHelp(null, "Help\\SAHelp.chm", HelpNavigator.TopicId, "3001");
        }
    }
}
