/*
 * Drives the main window of a query-building tool. A grid holds rows of left parenthesis,
 * property, operator, value control, right parenthesis, conjunction, and optional delete and
 * insert buttons, and three text forms of the query (readable, AQS and MS) are assembled from it.
 * Rows are found and moved by their attached Grid row and column, while each control also carries
 * a row field that ResetControl keeps in step. Choosing a property builds a value control for the
 * property's display type, and System.Kind choices feed a reference-counted kinds list that
 * filters the property combos and can delete rows. Saved files are parsed back into the grid row
 * by row, and the constructor starts three loader threads that code touching the property combos
 * waits on.
 */
using System;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using MSWFilePropertiesLib;
using SylaTix;
using SeriousBit.Licensing;

namespace SearchAssist
{
    //
    // The MainWindow Control that builds the AQS Search Text from
    // the Structured Query Grid.
    //
    public partial class MainWindow : Window
    {
        #region Class Variables
        //
        // Constructors for the MainWindow - Loading the files in context,
        // kind categories, and shell types, in separate threads, in parallel with
        // the initialization of the program's windows.
        //
        public MainWindow()
        {
            // The Windows Search service is checked, and started if needed, before any UI is
            // built. If it cannot be started the user is told and the application is asked to shut
            // down.
            Shell32.ShellClass Shell = new Shell32.ShellClass();
            if ((bool)Shell.IsServiceRunning("WSearch") == false)
            {
                if ((bool)Shell.ServiceStart("WSearch", false) == false)
                {
                    MessageBox.Show("The Windows Search Service is not running and could not be started !",
                        "Search Service Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    (System.Windows.Application.Current as App).Shutdown();
                }
            }

            InitializeComponent();

            //
            // We may want to load the bitmap from a "resource" file but
            // if we use DefaultSearchFolder.ico because it has (png) encoding
            // with it and that is not supported by this version of the framework
            //
            Int32Rect icoRect = new Int32Rect();
            // The 16 by 16 rectangle is the source area cut from the resource bitmap for the
            // default type image.
            icoRect.X = 0;
            icoRect.Y = 0;
            icoRect.Width = 16;
            icoRect.Height = 16;
            // GetHbitmap creates a GDI bitmap handle that the caller owns. The WPF image is copied
            // from it and the handle is released with DeleteObject straight after, so no GDI
            // object is left behind.
            IntPtr hBitmap =  SearchAssist.Properties.Resources.SearchFolderHS.GetHbitmap(); 
            m_DefaultTypeImage = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, icoRect, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);

            // m_AQSSearch holds the location, search words and the AQS, MS and local text forms
            // that the Build methods fill and the Submit and Save paths read.
            m_AQSSearch = new Search();

            // A new Settings instance reads the stored user settings. The same pattern recurs in
            // handlers that need a current value instead of a cached field.
            Properties.Settings userSettings = new Properties.Settings();

            m_AutoDeleteByKind = userSettings.s_AutoDeleteByKind;
            m_PromptOnAutoDelete = userSettings.s_PromptOnAutoDelete;
            m_SmartPropertySelection = userSettings.s_SmartPropertySelection;
            m_SoftwareRendering = userSettings.s_SoftwareRendering;
            m_MenuBehavior = userSettings.s_MenuShow;

            m_ShowDeleteRowButtons = userSettings.s_DeleteButtonsOn;
            m_ShowDeleteBtnsMenuItem.IsChecked = m_ShowDeleteRowButtons;
            m_ShowInsertRowButtons = userSettings.s_InsertButtonsOn;
            m_ShowInsertBtnsMenuItem.IsChecked = m_ShowInsertRowButtons;
            // Send target and Esc behavior are applied together here. The scope handlers later
            // pass only the send target, so the Esc choice made here stays.
            SetButtonBehaviors(userSettings.s_DefaultSendSearchTo,
                               userSettings.s_EscKeyBehavior);

            // The property list starts with two pseudo-entries that switch the combos between all
            // system properties and the default set. The handlers in
            // OnPropertyComboBoxSelectionChanged react to them by swapping the allmessage and
            // defmessage keys in m_CurrentKindsList.
            m_CurrentPropertyList = new File_PropertyCollection();

            // Add the 1st item which is the "Switch to all System Properties" property item
            List<String> props1 = new List<string>();
            props1.Add("allmessage");
            m_CurrentPropertyList.Add(new File_PropertyInfo("Switch.To.AllSystem", "[All System Properties]", props1));

            // Add ths 2dn item which is the "Switch to defaault System Properties" property item
            List<String> props2 = new List<string>();
            props2.Add("defmessage");
            m_CurrentPropertyList.Add(new File_PropertyInfo("Switch.To.Default", "[Default System Properties]", props2));

            // m_CurrentKindsList maps a lowercased kind key to a reference count kept by
            // KindReset. It starts with default and allmessage, the same two entries that
            // ClearSearchNoPrompts restores when smart selection is on.
            m_CurrentKindsList = new SortedList<String, int>();

            m_CurrentKindsList.Add("default", 1);
            m_CurrentKindsList.Add("allmessage", 1);

            m_ShellTypesList = new Shell_TypesCollection();

            // Every change to the recent-files collection refreshes the view that the Recent Files
            // menu is bound to.
            m_RecentFilesCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(m_RecentFilesCollection_CollectionChanged);

            m_RecentFilesCollectionView = new CollectionViewSource();
            m_RecentFilesCollectionView.Source = m_RecentFilesCollection;

            m_RecentFilesMenu.ItemsSource = m_RecentFilesCollectionView.View;
            
            //////
            // Add the controls for the 1st row of the grid.
            /////
            AddSearchControls(m_SearchGrid.RowDefinitions.Count - 1);

            ////
            // Create 3 threads to load the property names from the current context,
            // load the shell types (names, descriptions and icons), and process the
            // shell kind strings attached to the properties.
            //
            m_LoadFilePropertiesThread = new Thread(new ThreadStart(m_LoadFileProperties.LoadFileProperties_Start));
            // The three loaders run alongside the rest of start-up. OnPropertyComboGotFocus and
            // OpenReadFile spin until m_ProcessShellKindStringsThread is no longer alive before
            // they refresh the property combos.
            m_LoadFilePropertiesThread.Start();

            m_LoadShellTypesThread = new Thread(new ThreadStart(m_LoadShellTypes.LoadShellTypes_Start));
            m_LoadShellTypesThread.Start();

            m_ProcessShellKindStringsThread = new Thread(new ThreadStart(m_ProcessShellKindStrings.ProcessShellKindStrings_Start));
            m_ProcessShellKindStringsThread.Start();

            // With no key stored, Upgrade brings forward settings stored under an earlier
            // application version, so a key entered before can still be checked.
            if (String.IsNullOrEmpty(userSettings.s_LicenseKey))
            {
                userSettings.Upgrade();
            }

            LicenseCheck verifier = new LicenseCheck();
            // CheckProductKey returning true puts the program in trial mode. The license window
            // then supplies the remaining days; the title shows them when above zero, and the
            // window closes when none are left.
            m_IsTrial = verifier.CheckProductKey(userSettings.s_LicenseKey);
            if (m_IsTrial == true)
            {
                LicenseWindow trialWindow = new LicenseWindow();
                trialWindow.ShowDialog();

                if (m_IsTrial == true)
                {
                    if (trialWindow.m_TrialDays > 0)
                    {
                        Title = Title + " - " + trialWindow.m_TrialDays.ToString() + " days left.";
                    }
                    else
                    {
                        Close();
                    }
                }
            }

            //
            // Get the file to open argument from the command line.
            //
            string[] CmdLineArgs = Environment.GetCommandLineArgs();
            // Only the first argument after the program path is used, as a search file to open. It
            // is loaded in OnContentRendered, once the window has been drawn.
            if ((CmdLineArgs.Length > 1) && (String.IsNullOrEmpty(CmdLineArgs[1]) == false)) // Length should be 0 or 2
            {
                m_FileToOpen = CmdLineArgs[1];
            }

        } // public MainWindow()

        /// <summary>
        /// FromVisual returns a source only once the window has its handle, which is why this runs
        /// from OnLoaded and the options handler. SoftwareOnly turns hardware rendering off for
        /// this window's target alone.
        /// </summary>
        private void SetRenderingMode(bool SoftwareOnly)
        {
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
            HwndTarget hwndTarget = source.CompositionTarget;
            if (SoftwareOnly == true)
            {
                hwndTarget.RenderMode = RenderMode.SoftwareOnly ;
            }
            else
            {
                hwndTarget.RenderMode = RenderMode.Default ;
            }
        }
        #endregion
        #region Class Event Handler Overrides
        // 
        // Fires this event after the window is loaded, restore its placement
        // 
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SetRenderingMode(m_SoftwareRendering);

            WindowInteropHelper helper = new WindowInteropHelper(this);
            // Placement saved under the key Main is read and applied to this handle. OnClosing
            // writes it back with the same key.
            WinPlacement WinPlace = new WinPlacement(helper.Handle, "Main");
            WinPlace.ReadWindowPlacement();

            // Menu visibility changes Height by the menu height, so it acts on the size that the
            // placement has just restored.
            SetMenuBehavior(m_MenuBehavior);
        }

        private void OnContentRendered(object sender, System.EventArgs e)
        {
            // A command-line file is loaded only after first render, when the grid and combos
            // exist. On success its folder and base name are kept, it joins the recent files, and
            // it runs through whichever of Search and Explorer is the default button.
            if ((String.IsNullOrEmpty(m_FileToOpen) == false) && (OpenReadFile(m_FileToOpen) == true))
            {
                Properties.Settings userSettings = new Properties.Settings();
                userSettings.s_LastOpenDir = Path.GetFullPath(Path.GetDirectoryName(m_FileToOpen));
                userSettings.Save();

                m_LastFile = Path.GetFileNameWithoutExtension(m_FileToOpen);

                m_RecentFilesCollection.Add(new Recent_File(m_FileToOpen, -1));

                if (m_SearchBtn.IsDefault == true)
                {
                    SubmitSearch();
                }
                else
                {
                    SubmitSearchToExplorerButton();
                }
            }
        }

        #endregion
        #region SeachQueryGrid Control - Add and Remove Methods

        //
        // Add Row of Search Controls to the Search Grid which contains
        // a property name (combobox), operator name (combobox), value (textbox)
        // and a logical operator name (combobox)
        //
        private void AddSearchControls(int r)
        {
            //
            // Add a Left grouping parenthesis  
            //
            LeftParenthesisBtn LPB = new LeftParenthesisBtn(r, (int)ControlCols.LEFT_PAREN, m_SearchGrid, this);
            // Each control is placed twice: by its attached Grid row and column, which
            // GetControlAtRowColumn searches, and by the row given to its constructor, which
            // handlers read as its row field.
            Grid.SetColumn(LPB, (int)ControlCols.LEFT_PAREN);
            Grid.SetRow(LPB, r);
            LPB.SetResourceReference(Control.BackgroundProperty, "app_HiBackgroundBrush");
            LPB.SetResourceReference(Control.BorderBrushProperty, "app_HiBackgroundBrush");
            m_SearchGrid.Children.Add(LPB);

            //
            //  Add a property control, operator control and value control to the grid.
            //
            m_SkipPropertyComboChangeMessage = true;
            // The skip flag is raised while the property combo is created and its value cleared,
            // so any selection event from this is ignored. The operator combo that the handler
            // looks up is only added below.
            PropertyComboBox PCmb = new PropertyComboBox(r, (int)ControlCols.PROPERTY, m_SearchGrid, this);
            PCmb.SelectionChanged += new SelectionChangedEventHandler(OnPropertyComboBoxSelectionChanged);
            PCmb.GotFocus += new RoutedEventHandler(OnPropertyComboGotFocus);
            PCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
            Grid.SetColumn(PCmb, (int)ControlCols.PROPERTY);
            Grid.SetRow(PCmb, r);
            m_SearchGrid.Children.Add(PCmb);
            PCmb.SelectedValue = null;
            m_SkipPropertyComboChangeMessage = false;


            OperatorComboBox OCmb = new OperatorComboBox(r, (int)ControlCols.OPERATOR, m_SearchGrid);
            OCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
            Grid.SetColumn(OCmb, (int)ControlCols.OPERATOR);
            Grid.SetRow(OCmb, r);
            m_SearchGrid.Children.Add(OCmb);

            // The row starts with a placeholder value combo under the property name none. Choosing
            // a property replaces it with a control that matches the property's display type.
            ValueComboBox ValCmb = new ValueComboBox(r, (int)ControlCols.VALUE, m_SearchGrid, "none");
            Grid.SetColumn(ValCmb, (int)ControlCols.VALUE);
            Grid.SetRow(ValCmb, r);
            m_SearchGrid.Children.Add(ValCmb);

            //
            // Add a Right grouping parenthesis  
            //
            RightParenthesisBtn RPB = new RightParenthesisBtn(r, (int)ControlCols.RIGHT_PAREN, m_SearchGrid, this);
            Grid.SetColumn(RPB, (int)ControlCols.RIGHT_PAREN);
            Grid.SetRow(RPB, r);
            RPB.SetResourceReference(Control.BackgroundProperty, "app_HiBackgroundBrush");
            RPB.SetResourceReference(Control.BorderBrushProperty, "app_HiBackgroundBrush");
            m_SearchGrid.Children.Add(RPB);

            LogicalComboBox LogCmb = new LogicalComboBox(r, (int)ControlCols.CONJUNCTION, m_SearchGrid);
            LogCmb.SelectionChanged += new SelectionChangedEventHandler(OnLogicalComboBoxSelectionChanged);
            LogCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
            Grid.SetColumn(LogCmb, (int)ControlCols.CONJUNCTION);
            Grid.SetRow(LogCmb, r);
            m_SearchGrid.Children.Add(LogCmb);

            // A delete button is added only while delete buttons are shown. ToggleDeleteRowButtons
            // adds or removes them on existing rows when the setting changes.
            if (m_ShowDeleteRowButtons == true)
            {
                DeleteRowBtn DelRBtn = new DeleteRowBtn(r, (int)ControlCols.REMOVE_ROW , m_SearchGrid, this);
                DelRBtn.Click += new RoutedEventHandler(OnClickDeleteRowButton);
                Grid.SetColumn(DelRBtn, (int)ControlCols.REMOVE_ROW);
                Grid.SetRow(DelRBtn, r);
                m_SearchGrid.Children.Add(DelRBtn);
            }

            // Insert buttons belong to the row above: adding row r gives row r-1 its button, so
            // the last row has none, and row 1 has none while it is the only row. Example:
            // appending row 3 as the last row puts a button with row 2 on grid row 2. When r is
            // not last, as from InsertRow, the button is placed on row r while its row field stays
            // r-1.
            if ((m_ShowInsertRowButtons == true) && (r > 1))
            {
                InsertRowBtn InsRBtn = new InsertRowBtn(r - 1, (int)ControlCols.ADD_ROW, m_SearchGrid, this);
                InsRBtn.Click += new RoutedEventHandler(OnClickInsertRowButton);
                Grid.SetColumn(InsRBtn, (int)ControlCols.ADD_ROW);
                if (r == (m_SearchGrid.RowDefinitions.Count - 1))
                {
                    Grid.SetRow(InsRBtn, r - 1);
                }
                else
                {
                    Grid.SetRow(InsRBtn, r);
                }
                m_SearchGrid.Children.Add(InsRBtn);
            }

            // Focus goes to the search words for the first row, and otherwise to the conjunction
            // of the row above.
            if (r == 1)
            {
                m_SearchWords.Focus();
            }
            else
            {
                LogicalComboBox PrevLogCmb = GetControlAtRowColumn(r - 1, (int)ControlCols.CONJUNCTION) as LogicalComboBox;
                PrevLogCmb.Focus();
            }
        } // AddSearchControls

        //
        // The User just selected the property combo box without choosing it.  In order to facilitate
        // smart ordering of the properties without turning it on, we do it here when the GotFocus
        // event is fired.  The problem is that we are constrained to the Vista Lookup set and turning
        // off the "smart" ordering does not turn off the filtering that was performed when the focus
        // is obtained.
        //
        private void OnPropertyComboGotFocus(object sender, RoutedEventArgs e)
        {
            PropertyComboBox PCmb = sender as PropertyComboBox;
            // A combo holding one item or none is treated as not yet filled. The wait cursor shows
            // while the loop spins until the kind-strings thread ends, and then every property
            // combo is refreshed.
            if (PCmb.Items.Count <= 1)
            {
                Cursor = System.Windows.Input.Cursors.Wait;

                // Need to complete all other jobs before we Refresh this control like the m_LoadShellTypesThread & LoadFilePropertiesThread
                while (m_ProcessShellKindStringsThread.IsAlive == true)
                {
                }

                RefreshPropertyCmbs();
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        //
        // Add another empty row of Search Controls on end of Grid.
        //
        private void AddNewRowToSearchGrid()
        {
            RowDefinition RowDef = new RowDefinition();

            //
            // Determine if we should increase the Height of the Grid when adding another row.
            //
            if (m_SearchGrid.RowDefinitions[1].ActualHeight == 0.0)
            {
                // Row 1 serves as the height of every row. Before the first layout pass its
                // ActualHeight is 0, so layout is forced to get a real height.
                m_SearchGrid.UpdateLayout();
            }

            // The grid grows by one row height plus 0.1 once the rows no longer fit. Example: rows
            // 25 high, 10 definitions and a grid height of 250 give 25.1 × 10 = 251 > 250, so the
            // grid becomes 275.1 high.
            if (((m_SearchGrid.RowDefinitions[1].ActualHeight + 0.1) * m_SearchGrid.RowDefinitions.Count)
                > m_SearchGrid.Height)
            {
                m_SearchGrid.Height = m_SearchGrid.Height + m_SearchGrid.RowDefinitions[1].ActualHeight + 0.1;
            }

            //
            // The window Height is Height (350) + Menu Height (20)
            // The Height of the SearchGrid is (275)
            //
            if (m_SearchGrid.Height > (this.Height - (275 + m_MenuOffset)))
            {
                // The window grows by the same step when the grid is taller than the window height
                // less 275 and m_MenuOffset. SetMenuBehavior sets that offset to the menu height
                // when the menu shows and to 0 when it is hidden.
                this.Height = this.Height + m_SearchGrid.RowDefinitions[1].ActualHeight + 0.1;
                Console.WriteLine(this.Height.ToString());
            }

            // The definition is added only after the size checks, which count the definitions
            // already present.
            m_SearchGrid.RowDefinitions.Add(RowDef);

            AddSearchControls(m_SearchGrid.RowDefinitions.Count - 1);


            // Raising Width by one and lowering it again leaves the size unchanged but makes WPF
            // lay the window out again with the new row.
            this.Width += 1;
            this.Width -= 1;
        }

        /// <summary>
        /// Compacts the grid after a kind reference is dropped. Rows listed in RemoveRows are
        /// discarded, the other rows close up from row 1 in order, and RowToMakeLast goes after
        /// them. Example: rows 1 to 5 with RowToMakeLast 2 and RemoveRows {4} keep old rows 1, 3
        /// and 5 as new rows 1 to 3, and put old row 2 at new row 4.
        /// </summary>
        private void ResetSearchGridAfterKindChange(int RowToMakeLast, List<int> RemoveRows)
        {
            // The array is indexed by new row and column, and its eight columns match the
            // ControlCols values. RowToMakeLast is never copied in the first pass, so the final
            // NewRow stays below the definition count.
            UIElement[,] UICtrl_Array = new UIElement[m_SearchGrid.RowDefinitions.Count, 8];
            int i, j;

            for (i = 0; i < m_SearchGrid.RowDefinitions.Count; i++)
            {
                for (j = 0; j < 8 ; j++)
                {
                    UICtrl_Array[i, j] = null;
                }
            }

            int NewRow = 1;
            int Index = 0;
            int r = 1; 

            // Each kept row's controls are found by their old attached position. ResetControl
            // changes only their row field and tab index, so lookups by position still see the old
            // layout until the controls are placed again below.
            for (r = 1; r < m_SearchGrid.RowDefinitions.Count; r++)
            {
                if ((RemoveRows.Contains(r) == false) && (r != RowToMakeLast))
                {
                    Index = 0;
                    for (; Index < 8; Index++)
                    {
                        UICtrl_Array[NewRow, Index] = GetControlAtRowColumn(r, Index);
                        if (UICtrl_Array[NewRow, Index] != null)
                        {
                            ResetControl(UICtrl_Array[NewRow, Index], NewRow, Index);
                        }
                    }

                    NewRow++;
                }
            }

            // RowToMakeLast's controls take the slot after the kept rows, which is why NewRow is
            // not incremented again afterwards.
            Index = 0;
            for (; Index < 8; Index++)
            {
                UICtrl_Array[NewRow, Index] = GetControlAtRowColumn(RowToMakeLast, Index);
                if (UICtrl_Array[NewRow, Index] != null)
                {
                    ResetControl(UICtrl_Array[NewRow, Index], NewRow, Index);
                }
            }

            // The conjunction at grid row NewRow-1 is read while the old positions still stand.
            // Its choice is put back on the new row NewRow-1 once the grid has been rebuilt.
            String LogicalText = String.Empty; 
            if ((NewRow - 1) > 0)
            {
                LogicalComboBox Cmb = GetControlAtRowColumn(NewRow - 1, (int)ControlCols.CONJUNCTION) as MainWindow.LogicalComboBox;
                if ((Cmb != null) && (Cmb.SelectedIndex > -1))
                {
                    LogicalText = Cmb.Items[Cmb.SelectedIndex].ToString();
                }
            }

            // Every data-row control is detached while row 0, the header, stays. The index
            // restarts after each removal because the collection shifts.
            for (int Removeindex = 0; Removeindex < m_SearchGrid.Children.Count; Removeindex++)
            {
                if (Grid.GetRow(m_SearchGrid.Children[Removeindex]) > 0)
                {
                    m_SearchGrid.Children.RemoveAt(Removeindex);
                    Removeindex = 0;
                }
            }

            // Row definitions beyond NewRow are removed along with their height, so the grid ends
            // with rows 1 to NewRow.
            SearchGridRemoveRowsAfter(NewRow);

            // The saved controls are put back at their new attached row and column, in row order.
            for (int NewRowIndex = 1; NewRowIndex <= NewRow; NewRowIndex++)
            {
                for (int NewColIndex = 0; NewColIndex < 8; NewColIndex++)
                {
                    if (UICtrl_Array[NewRowIndex, NewColIndex] != null)
                    {
                        Grid.SetColumn(UICtrl_Array[NewRowIndex, NewColIndex], NewColIndex);
                        Grid.SetRow(UICtrl_Array[NewRowIndex, NewColIndex], NewRowIndex);
                        m_SearchGrid.Children.Add(UICtrl_Array[NewRowIndex, NewColIndex]);
                    }
                }
            }

            // If the rows be removed are 1 thru (n-1) then we must set the previous logical control
            // to the last value otherwise later on when we add a new row then set it to "." we throw an exception
            if (String.IsNullOrEmpty(LogicalText) == false)
            {
                LogicalComboBox ResetLogical = GetControlAtRowColumn(NewRow - 1, (int)ControlCols.CONJUNCTION) as LogicalComboBox;
                if (ResetLogical != null)
                ResetLogical.SelectedItem = LogicalText;
            }

            // The moved row is now last. Its conjunction is set to the end marker ".", which
            // through OnLogicalComboBoxSelectionChanged trims any rows after it, and it takes the
            // focus.
            if (NewRow > 0)
            {
                LogicalComboBox LogCmb = GetControlAtRowColumn(NewRow, (int)ControlCols.CONJUNCTION) as LogicalComboBox;
                LogCmb.SelectedItem = ".";
                LogCmb.Focus();
            }
            
        } // ResetSearchGridAfterKindChange


        /// <summary>
        /// Renumbers a control that is being moved: it sets the row field and, where the control
        /// has one, the tab index. The attached Grid position is left to the caller.
        /// </summary>
        private void ResetControl(UIElement Ctrl, int row, int col)
        {
            if (Ctrl != null)
            {
                // The column picks the control type. The value column holds any of seven kinds,
                // told apart by type name.
                switch (col)
                {
                    case (int)ControlCols.LEFT_PAREN:
                        (Ctrl as LeftParenthesisBtn).row = row;
                        break;
                    case (int)ControlCols.PROPERTY:
                        (Ctrl as PropertyComboBox).row = row;
                        (Ctrl as PropertyComboBox).SetTabIndex();
                        break;
                    case (int)ControlCols.OPERATOR:
                        (Ctrl as OperatorComboBox).row = row;
                        (Ctrl as OperatorComboBox).SetTabIndex();
                        break;
                    case (int)ControlCols.VALUE:
                        if (Ctrl.GetType().Name == "ValueComboBox")
                        {
                            (Ctrl as ValueComboBox).row = row;
                            (Ctrl as ValueComboBox).SetTabIndex();
                        }
                        else if (Ctrl.GetType().Name == "ValueAnyCharacterTextBox")
                        {
                            (Ctrl as ValueAnyCharacterTextBox).row = row;
                            (Ctrl as ValueAnyCharacterTextBox).SetTabIndex();
                        }
                        else if (Ctrl.GetType().Name == "ValueNumericCharacterTextBox")
                        {
                            (Ctrl as ValueNumericCharacterTextBox).row = row;
                            (Ctrl as ValueNumericCharacterTextBox).SetTabIndex();
                        }
                        else if (Ctrl.GetType().Name == "ValueTrueFalse")
                        {
                            (Ctrl as ValueTrueFalse).row = row;
                            (Ctrl as ValueTrueFalse).SetTabIndex();
                        }
                        else if (Ctrl.GetType().Name == "ValueDateOrRangeSelect")
                        {
                            (Ctrl as ValueDateOrRangeSelect).row = row;
                            (Ctrl as ValueDateOrRangeSelect).SetTabIndex();
                        }
                        else if (Ctrl.GetType().Name == "ValueFolderSelect")
                        {
                            (Ctrl as ValueFolderSelect).row = row;
                            (Ctrl as ValueFolderSelect).SetTabIndex();
                        }
                        else if (Ctrl.GetType().Name == "ValueFileTypeSelect")
                        {
                            (Ctrl as ValueFileTypeSelect).row = row;
                            (Ctrl as ValueFileTypeSelect).SetTabIndex();
                        }
                        break;
                    case (int)ControlCols.RIGHT_PAREN:
                        (Ctrl as RightParenthesisBtn).row = row;
                        break;
                    case (int)ControlCols.CONJUNCTION:
                        (Ctrl as LogicalComboBox).row = row;
                        (Ctrl as LogicalComboBox).SetTabIndex();
                        break;
                    case (int)ControlCols.REMOVE_ROW:
                        (Ctrl as DeleteRowBtn).row = row;
                        break;
                    case (int)ControlCols.ADD_ROW:
                        (Ctrl as InsertRowBtn).row = row;
                        break;
                }
            }
        } // ResetControl

        //
        // Remove all the search controls in the rows below the int row.
        //
        private void SearchGridRemoveRowsAfter(int row)
        {
            // limit is taken before anything is removed, so the loop covers every row below the
            // given one as the grid stood on entry.
            int limit = m_SearchGrid.RowDefinitions.Count;
            double HeightToRemove = 0.0;

            for (int NewRow = row + 1; NewRow < limit; NewRow++)
            {
                RemoveControlAtRowColumn(NewRow, (int)ControlCols.LEFT_PAREN);
                RemoveControlAtRowColumn(NewRow, (int)ControlCols.PROPERTY);
                RemoveControlAtRowColumn(NewRow, (int)ControlCols.OPERATOR);
                RemoveControlAtRowColumn(NewRow, (int)ControlCols.VALUE);
                RemoveControlAtRowColumn(NewRow, (int)ControlCols.RIGHT_PAREN);
                RemoveControlAtRowColumn(NewRow, (int)ControlCols.CONJUNCTION);
                // Delete and insert buttons are optional, so they are removed only where they are
                // present.
                if (GetControlAtRowColumn(NewRow, (int)ControlCols.REMOVE_ROW) != null)
                { RemoveControlAtRowColumn(NewRow, (int)ControlCols.REMOVE_ROW); }
                if (GetControlAtRowColumn(NewRow, (int)ControlCols.ADD_ROW) != null)
                { RemoveControlAtRowColumn(NewRow, (int)ControlCols.ADD_ROW); }
                // Each removed row's height plus the same 0.1 used when rows grow is summed, so
                // grid and window shrink by what they grew.
                HeightToRemove += m_SearchGrid.RowDefinitions[NewRow].ActualHeight + 0.1;
            }
            //
            // Remove all Grid RowDefinitions starting with a row variable in the set {1..Count}.
            //
            m_SearchGrid.RowDefinitions.RemoveRange(row++, limit - row);
            // RemoveRange above reads row as the start; after the postfix increment, the count is
            // limit minus (row + 1), which leaves row + 1 definitions. Example: limit 5 and row 2
            // give RemoveRange(2, 2), which leaves definitions 0 to 2. The grid and the window
            // then shrink by the summed height.
            m_SearchGrid.Height -= HeightToRemove;
            this.Height -= HeightToRemove;
            this.Width += 1;
            this.Width -= 1;
        } // SearchGridRemoveRowsAfter

        //
        // Here we insert a row of controls at the position above the row the Insert Row button
        // was pushed on.
        //
        private void InsertRow(int row)
        {
            //
            // First Add a new row at the end of the grid.
            //
            RowDefinition RowDef = new RowDefinition();

            //
            // Determine if we should increase the Height.
            //
            if (m_SearchGrid.RowDefinitions[1].ActualHeight == 0.0)
            {
                // The same sizing as AddNewRowToSearchGrid: row 1 supplies the row height, and
                // layout is forced if the row has not yet been measured.
                m_SearchGrid.UpdateLayout();
            }

            if (((m_SearchGrid.RowDefinitions[1].ActualHeight + 0.1) * m_SearchGrid.RowDefinitions.Count)
                > m_SearchGrid.Height)
            {
                m_SearchGrid.Height = m_SearchGrid.Height + m_SearchGrid.RowDefinitions[1].ActualHeight + 0.1;
            }

            //
            // The window Height is Height (350) + Menu Height (20)
            // The Height of the SearchGrid is (275)
            //
            if (m_SearchGrid.Height > (this.Height - (275 + m_MenuOffset)))
            {
                this.Height = this.Height + m_SearchGrid.RowDefinitions[1].ActualHeight + 0.1;
            }

            // The definition is added first, so the shift below has an empty last row to move
            // into.
            m_SearchGrid.RowDefinitions.Add(RowDef);
            int limit = m_SearchGrid.RowDefinitions.Count;

            //
            // Secondly Move the rows' contents that we will overwrite in the new row
            // all the way to the end.
            //
            UIElement Cmb = null;

            // Rows shift down by one from the bottom up, starting at the old last row limit-2, so
            // each control moves into a row that is already vacated. SetControlAtRowColumn
            // renumbers each control as well. Example: with old rows 1 to 4 and row 2, rows 4, 3
            // and 2 move to 5, 4 and 3.
            for (int r = limit - 2; r >= row; r--)
            {
                for (int c = 0; c < 8; c++)
                {
                    if ((Cmb = GetControlAtRowColumn(r, c)) != null)
                    {
                        SetControlAtRowColumn(Cmb, r + 1, c);
                    }
                }
            }

            //
            // Now create the new row by adding a new set of controls.
            //
            AddSearchControls(row);
           
            //
            // Set the conjunction at the end to the one above it becuase we will be changing the
            // view of the querey grid as it is displayed in the window.
            //
            LogicalComboBox CmbAbove = GetControlAtRowColumn(row - 1, (int)ControlCols.CONJUNCTION) as LogicalComboBox;
            // The new row copies the conjunction of the row above. row is at least 2, because
            // insert buttons exist only for rows above the last, so row-1 is a real data row.
            // Since the new row is not last, an AND or OR here adds no further row.
            LogicalComboBox CmbCurrent = GetControlAtRowColumn(row, (int)ControlCols.CONJUNCTION) as LogicalComboBox;
            CmbCurrent.SelectedIndex = CmbAbove.SelectedIndex;

            this.Width += 1;
            this.Width -= 1;
        }

        //
        // Delete a row from the Grid control and "overwrite" it by copy the contents
        // of the row beneath then contend until all the rows are addressed
        //
        private void DeleteRow(int row)
        {
            // The deleted row's height plus 0.1 is taken before anything moves.
            double HeightToRemove = 0.0;
            HeightToRemove += m_SearchGrid.RowDefinitions[row].ActualHeight + 0.1;

            // With smart selection on, deleting a System.Kind row first drops that kind's
            // reference. KindReset may compact the grid and move this row to the end, so row is
            // read again from the combo's own row field.
            if (m_SmartPropertySelection == true)
            {
                List<String> Added = null;
                List<String> Removed = null;
                PropertyComboBox PCmb = GetControlAtRowColumn(row, (int)ControlCols.PROPERTY) as PropertyComboBox;
                if ((PCmb.SelectedValue != null) && (PCmb.SelectedValue.ToString() == "System.Kind"))
                {
                    ValueComboBox VCmb = GetControlAtRowColumn(row, (int)ControlCols.VALUE) as ValueComboBox;
                    Added = new List<String>();
                    Removed = new List<String>();
                    // A kind row with no kind chosen yet holds no reference to drop.
                    if (VCmb.SelectedIndex > -1)
                    {
                        Removed.Add(VCmb.Items[VCmb.SelectedIndex].ToString());
                    }

                    KindReset(PCmb, Added, Removed); 
                    row = PCmb.row;
                }
            }

            // limit is read after KindReset, since that call can remove rows.
            int limit = m_SearchGrid.RowDefinitions.Count;
            RemoveControlAtRowColumn(row, (int)ControlCols.LEFT_PAREN);
            RemoveControlAtRowColumn(row, (int)ControlCols.PROPERTY);
            RemoveControlAtRowColumn(row, (int)ControlCols.OPERATOR);
            RemoveControlAtRowColumn(row, (int)ControlCols.VALUE);
            RemoveControlAtRowColumn(row, (int)ControlCols.RIGHT_PAREN);
            RemoveControlAtRowColumn(row, (int)ControlCols.CONJUNCTION);
            if (GetControlAtRowColumn(row, (int)ControlCols.REMOVE_ROW) != null)
            { RemoveControlAtRowColumn(row, (int)ControlCols.REMOVE_ROW); }
            if (GetControlAtRowColumn(row, (int)ControlCols.ADD_ROW) != null)
            { RemoveControlAtRowColumn(row, (int)ControlCols.ADD_ROW); }

            // With at least two data rows, each row below shifts up by one and the last definition
            // is removed. With only one data row, its controls are rebuilt empty in place instead.
            if (limit > 2)
            {
                UIElement Cmb = null;
                for (int r = row + 1; r < limit; r++)
                {
                    for (int c = 0; c < 8; c++)
                    {
                        if ((Cmb = GetControlAtRowColumn(r, c)) != null)
                        {
                            SetControlAtRowColumn(Cmb, r - 1, c);
                        }
                    }
                }
                m_SearchGrid.RowDefinitions.RemoveAt(limit - 1);
                m_SearchGrid.Height -= HeightToRemove;
                this.Height -= HeightToRemove;
            }
            //
            // If we delete a row that has no other rows to copy, then reset the
            // controls, basically erase the contents of each control set the controls 
            // back to their default values.
            else
            {
                AddSearchControls(m_SearchGrid.RowDefinitions.Count - 1);
            }

            //
            // Set the focus on the logical connector of the last row if we deleted one
            // or set the focus back to the grid if we deleted the last constraint row.
            //
            limit = m_SearchGrid.RowDefinitions.Count;
            // The last row's conjunction is set to the end marker, so the grid still ends in ".",
            // and focus goes there.
            LogicalComboBox LogCmb = GetControlAtRowColumn(limit - 1, (int)ControlCols.CONJUNCTION) as LogicalComboBox;
            LogCmb.SelectedItem = ".";
            LogCmb.Focus();

            this.Width += 1;
            this.Width -= 1;
        }

        /// <summary>
        /// A linear scan on the attached Grid row and column, not on the controls' row fields. The
        /// first match is returned, and null when no child sits there, as in an optional button
        /// column.
        /// </summary>
        private System.Windows.UIElement GetControlAtRowColumn(int row, int col)
        {
            for (int i = 0; i < m_SearchGrid.Children.Count; i++)
            {
                if ((Grid.GetRow(m_SearchGrid.Children[i]) == row) &&
                    (Grid.GetColumn(m_SearchGrid.Children[i]) == col))
                {
                    return m_SearchGrid.Children[i] ;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves a control: its row field and tab index are renumbered first, then its attached
        /// position, where later lookups will find it.
        /// </summary>
        private void SetControlAtRowColumn(System.Windows.UIElement Ctrl, int row, int col)
        {
            ResetControl(Ctrl, row, col);
            Grid.SetColumn(Ctrl, col);
            Grid.SetRow(Ctrl, row);
        }

        /// <summary>
        /// Children at the given attached position are removed as the scan reaches them.
        /// </summary>
        private void RemoveControlAtRowColumn(int row, int col)
        {
            for (int i = 0; i < m_SearchGrid.Children.Count; i++)
            {
                if ((Grid.GetRow(m_SearchGrid.Children[i]) == row) &&
                    (Grid.GetColumn(m_SearchGrid.Children[i]) == col))
                {
                    m_SearchGrid.Children.RemoveAt(i);
                }
            }
        }

        //
        // Toggle the display of the row Remove Buttons on or off by removing them
        // from the screen.
        //
        private void ToggleDeleteRowButtons()
        {
            // Runs after m_ShowDeleteRowButtons has been flipped. When it is now on, a button is
            // created for each data row from 1 to Count-1; when it is off, the REMOVE_ROW cell of
            // each data row is cleared.
            if (m_ShowDeleteRowButtons == true)
            {
                int limit = m_SearchGrid.RowDefinitions.Count;

                for (int r = 1; r < limit; r++)
                {
                     DeleteRowBtn DelRBtn = new DeleteRowBtn(r, (int)ControlCols.REMOVE_ROW, m_SearchGrid, this);
                        DelRBtn.Click += new RoutedEventHandler(OnClickDeleteRowButton);
                        Grid.SetColumn(DelRBtn, (int)ControlCols.REMOVE_ROW);
                        Grid.SetRow(DelRBtn, r);
                        m_SearchGrid.Children.Add(DelRBtn);
                }
            }
            else
            {
                int limit = m_SearchGrid.RowDefinitions.Count;

                for (int r = 1; r < limit; r++)
                {
                    RemoveControlAtRowColumn(r, (int)ControlCols.REMOVE_ROW);
                }
            }
        }

        //
        // Toggle the display of the row insert Buttons on or off by removing them
        // from the screen.
        //
        private void ToggleInsertRowButtons()
        {
            // Insert buttons go on rows 1 to Count-2, so the last row has none, as in
            // AddSearchControls. Example: a header plus 4 data rows makes Count 5, and buttons go
            // on rows 1 to 3.
            if (m_ShowInsertRowButtons == true)
            {
                int limit = m_SearchGrid.RowDefinitions.Count - 1;

                for (int r = 1; r < limit; r++)
                {
                    InsertRowBtn InsRBtn = new InsertRowBtn(r, (int)ControlCols.ADD_ROW, m_SearchGrid, this);
                    InsRBtn.Click += new RoutedEventHandler(OnClickInsertRowButton);
                    Grid.SetColumn(InsRBtn, (int)ControlCols.ADD_ROW);
                    Grid.SetRow(InsRBtn, r);
                    m_SearchGrid.Children.Add(InsRBtn);
                }
            }
            else
            {
                int limit = m_SearchGrid.RowDefinitions.Count;

                for (int r = 1; r < limit; r++)
                {
                    RemoveControlAtRowColumn(r, (int)ControlCols.ADD_ROW);
                }
            }
        }

        #endregion
        #region PropertyComboBox Support

        //
        // Loop through the Grid control for all rows other than the 1st one
        // which contains the column labels.  We will then filter each one
        // based on the current selection against the list of properties
        // that are in the list.
        //
        private void RefreshPropertyCmbs()
        {
            // This loop adds and removes no children, so the count can be taken once.
            int limit = m_SearchGrid.Children.Count;

            for (int i = 0; i < limit; i++)
            {
                if ((Grid.GetRow(m_SearchGrid.Children[i]) > 0) &&
                    (Grid.GetColumn(m_SearchGrid.Children[i]) == (int)ControlCols.PROPERTY)) 
                {
                    File_PropertyInfo f = null;
                    PropertyComboBox PCmb = (PropertyComboBox)m_SearchGrid.Children[i];
                    // The chosen property is kept before Refresh rebuilds the list, and it is
                    // restored only if the refreshed filter still includes it. The skip flag keeps
                    // the restore from rebuilding the value control and resetting the operator.
                    if (PCmb.SelectedIndex > -1)
                    {
                        f = PCmb.SelectedItem as File_PropertyInfo;
                    }

                    PCmb.Refresh();

                    if ((f != null) && (PCmb.ShouldBeIncluded(f) == true))
                    {
                        m_SkipPropertyComboChangeMessage = true;
                        PCmb.SelectedItem = f;
                        m_SkipPropertyComboChangeMessage = false;
                    }
                }
            }
        }

        #endregion
        #region Building the Search Text

        //
        // Given any control in the grid return the text of its value looking for the
        // AND or OR text in the Logical Comboboxes
        //
        private string GetGridControlText(System.Windows.UIElement Ctrl, int col)
        {
            string Text = string.Empty;

            if (Ctrl != null)
            {
                switch (col)
                {
                    case (int)ControlCols.LEFT_PAREN:
                        Text = (Ctrl as LeftParenthesisBtn).Text;
                        break;
                    case (int)ControlCols.PROPERTY:
                        // The readable form keeps the display name up to the character before its
                        // first '('. Example: "Size (x)" yields "Size". The name is expected to
                        // contain a '(' with at least one character before it.
                        Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedItem == null ? null :
                               ((File_PropertyInfo)((System.Windows.Controls.ComboBox)Ctrl).SelectedItem).DisplayName.Substring(0,
                               ((File_PropertyInfo)((System.Windows.Controls.ComboBox)Ctrl).SelectedItem).DisplayName.IndexOf('(') - 1);
                        break;
                    case (int)ControlCols.OPERATOR:
                        // Operator text is taken from m_AQSSearch.m_Operators at the combo's
                        // selected index, so the combo items and that array share one order.
                        Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedIndex < 0 ? null :
                           m_AQSSearch.m_Operators[(Ctrl as System.Windows.Controls.ComboBox).SelectedIndex];
                        break;
                    case (int)ControlCols.VALUE:
                        if (Ctrl.GetType().Name == "ValueComboBox")
                        {
                            Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedItem == null ? null :
                               (Ctrl as System.Windows.Controls.ComboBox).SelectedItem.ToString();
                        }
                        else if ((Ctrl.GetType().Name == "ValueAnyCharacterTextBox") ||
                                  (Ctrl.GetType().Name == "ValueNumericCharacterTextBox"))
                        {
                            // A blank text box gives "[]" instead of nothing, so the row still
                            // shows a value slot.
                            Text = String.IsNullOrWhiteSpace((Ctrl as System.Windows.Controls.TextBox).Text) == true ? "[]" :
                               ((System.Windows.Controls.TextBox)Ctrl).Text ;
                        }
                        else if (Ctrl.GetType().Name == "ValueTrueFalse")
                        {
                            Text = (Ctrl as ValueTrueFalse).CheckedRadioButtonText;
                        }
                        else if (Ctrl.GetType().Name == "ValueDateOrRangeSelect")
                        {
                            Text = (Ctrl as ValueDateOrRangeSelect).Text;
                        }
                        else if (Ctrl.GetType().Name == "ValueFolderSelect")
                        {
                            Text = (Ctrl as ValueFolderSelect).Text;
                        }
                        else if (Ctrl.GetType().Name == "ValueFileTypeSelect")
                        {
                            Text = (Ctrl as ValueFileTypeSelect).Text;
                        }
                        break;
                    case (int)ControlCols.RIGHT_PAREN:
                        Text = (Ctrl as RightParenthesisBtn).Text;
                        break;
                    case (int)ControlCols.CONJUNCTION:
                        // The end marker "." gives null and so adds nothing. AND and OR come back
                        // in upper case, and the Build methods put spaces around them.
                        Text = ((System.Windows.Controls.ComboBox)Ctrl).SelectedItem.ToString() != "." ?
                            ((System.Windows.Controls.ComboBox)Ctrl).SelectedItem.ToString().ToUpper() : null;
                        break;
                }
            }

            // Empty results become null and the rest are trimmed, so callers only need to test for
            // null or empty.
            return String.IsNullOrEmpty(Text) == true ? null : Text.Trim() ; 

        } // GetGridControlText

        //
        // Same as GetGridControlText except that we escape some characters to
        // make the resulting text AQS compliant
        //
        private string GetGridControlTextForAQS(System.Windows.UIElement Ctrl, int col)
        {
            string Text = string.Empty;

            if (Ctrl != null)
            {
                switch (col)
                {
                    case (int)ControlCols.LEFT_PAREN:
                        Text = (Ctrl as LeftParenthesisBtn).Text;
                        break;
                    case (int)ControlCols.PROPERTY:
                        // The AQS form uses the property's canonical name from SelectedValue,
                        // passed through m_FPC.FormatTextForAQS with "n/a" as the property
                        // argument.
                        Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedItem == null ? null :
                           m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.ComboBox).SelectedValue.ToString(), "n/a");
                        break;
                    case (int)ControlCols.OPERATOR:
                        // The operator is prefixed with ':' so that it joins the property name,
                        // which gives a term shaped as name:operator followed by the value.
                        Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedIndex < 0 ? null :
                           m_AQSSearch.m_Operators[(Ctrl as System.Windows.Controls.ComboBox).SelectedIndex];
                        if (String.IsNullOrEmpty(Text) == false)
                        {
                            Text = ':' + Text;
                        }
                        break;
                    case (int)ControlCols.VALUE:
                        if (Ctrl.GetType().Name == "ValueComboBox")
                        {
                            // Values are formatted with their own property name, which
                            // FormatTextForAQS receives. Folder and file-type values pass "n/a"
                            // instead.
                            Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedItem == null ? null :
                               m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.ComboBox).SelectedItem.ToString(), (Ctrl as ValueComboBox).PropertyName);
                        }
                        else if (Ctrl.GetType().Name == "ValueAnyCharacterTextBox" )
                        {
                            Text = String.IsNullOrWhiteSpace((Ctrl as System.Windows.Controls.TextBox).Text) == false ?
                               m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.TextBox).Text, (Ctrl as ValueAnyCharacterTextBox).PropertyName) : "[]";
                        }
                        else if (Ctrl.GetType().Name == "ValueNumericCharacterTextBox")
                        {
                            Text = String.IsNullOrWhiteSpace((Ctrl as System.Windows.Controls.TextBox).Text) == false ?
                               m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.TextBox).Text, (Ctrl as ValueNumericCharacterTextBox).PropertyName) : "[]";
                        }
                        else if (Ctrl.GetType().Name == "ValueTrueFalse")
                        {
                            // Boolean values carry a System.StructuredQueryType.Boolean# prefix
                            // before the chosen button text, while the readable and MS forms use
                            // the bare text.
                            Text = "System.StructuredQueryType.Boolean#" + (Ctrl as ValueTrueFalse).CheckedRadioButtonText;
                        }
                        else if (Ctrl.GetType().Name == "ValueDateOrRangeSelect")
                        {
                            Text = (Ctrl as ValueDateOrRangeSelect).Text;
                        }
                        else if (Ctrl.GetType().Name == "ValueFolderSelect")
                        {
                            Text = m_FPC.FormatTextForAQS((Ctrl as ValueFolderSelect).Text, "n/a");
                        }
                        else if (Ctrl.GetType().Name == "ValueFileTypeSelect")
                        {
                            Text = m_FPC.FormatTextForAQS((Ctrl as ValueFileTypeSelect).Text, "n/a");
                        }
                        break;
                    case (int)ControlCols.RIGHT_PAREN:
                        Text = (Ctrl as RightParenthesisBtn).Text;
                        break;
                    case (int)ControlCols.CONJUNCTION:
                        Text = ((System.Windows.Controls.ComboBox)Ctrl).SelectedItem.ToString() != "." ?
                            ((System.Windows.Controls.ComboBox)Ctrl).SelectedItem.ToString().ToUpper() : null;
                        break;
                }
            }

            return String.IsNullOrEmpty(Text) == true ? null : Text.Trim();
        } // GetGridControlTextForAQS

        //
        // To prepare for passing the AQS text to Microsoft we need to escape
        // or quote the text with double quotes for the search grid items for
        // any item with a space or ) or ( which some such as the file path do.
        //
        private string GetGridControlTextForMS(System.Windows.UIElement Ctrl, int col)
        {
            string Text = string.Empty;

            if (Ctrl != null)
            {
                switch (col)
                {
                    case (int)ControlCols.LEFT_PAREN:
                        Text = (Ctrl as LeftParenthesisBtn).Text;
                        break;
                    case (int)ControlCols.PROPERTY:
                        Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedItem == null ? null :
                           m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.ComboBox).SelectedValue.ToString(), "n/a");
                        break;
                    case (int)ControlCols.OPERATOR:
                        Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedIndex < 0 ? null :
                           m_AQSSearch.m_Operators[(Ctrl as System.Windows.Controls.ComboBox).SelectedIndex];
                        if (String.IsNullOrEmpty(Text) == false)
                        {
                            Text = ':' + Text;
                        }
                        break;
                    case (int)ControlCols.VALUE:
                        if (Ctrl.GetType().Name == "ValueComboBox")
                        {
                            Text = (Ctrl as System.Windows.Controls.ComboBox).SelectedItem == null ? null :
                               m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.ComboBox).SelectedItem.ToString(), (Ctrl as ValueComboBox).PropertyName);
                        }
                        else if (Ctrl.GetType().Name == "ValueAnyCharacterTextBox") 
                        {
                            Text = String.IsNullOrWhiteSpace((Ctrl as System.Windows.Controls.TextBox).Text) == false ?
                               m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.TextBox).Text, (Ctrl as ValueAnyCharacterTextBox).PropertyName) : "[]";
                        }
                        else if (Ctrl.GetType().Name == "ValueNumericCharacterTextBox")
                        {
                            Text = String.IsNullOrWhiteSpace((Ctrl as System.Windows.Controls.TextBox).Text) == false ?
                               m_FPC.FormatTextForAQS((Ctrl as System.Windows.Controls.TextBox).Text, (Ctrl as ValueNumericCharacterTextBox).PropertyName) : "[]";
                        }
                        else if (Ctrl.GetType().Name == "ValueTrueFalse")
                        {
                            Text =  (Ctrl as ValueTrueFalse).CheckedRadioButtonText;
                        }
                        else if (Ctrl.GetType().Name == "ValueDateOrRangeSelect")
                        {
                            Text = (Ctrl as ValueDateOrRangeSelect).Text;
                        }
                        else if (Ctrl.GetType().Name == "ValueFolderSelect")
                        {
                            Text = m_FPC.FormatTextForAQS((Ctrl as ValueFolderSelect).Text, "n/a");
                        }
                        else if (Ctrl.GetType().Name == "ValueFileTypeSelect")
                        {
                            Text = m_FPC.FormatTextForAQS((Ctrl as ValueFileTypeSelect).Text, "n/a");
                        }
                        // Besides the boolean prefix, this differs from the AQS form in one step:
                        // any non-empty value is passed through EncodeURLSpecialCharacters after
                        // formatting.
                        if (String.IsNullOrEmpty(Text) == false)
                        {
                            Text = m_AQSSearch.EncodeURLSpecialCharacters(Text); 
                        }
                        break;
                    case (int)ControlCols.RIGHT_PAREN:
                        Text = (Ctrl as RightParenthesisBtn).Text;
                        break;
                    case (int)ControlCols.CONJUNCTION:
                        Text = ((System.Windows.Controls.ComboBox)Ctrl).SelectedItem.ToString() != "." ?
                            ((System.Windows.Controls.ComboBox)Ctrl).SelectedItem.ToString().ToUpper() : null;
                        break;
                }
            }

            return String.IsNullOrEmpty(Text) == true ? null : Text.Trim();
        } // GetGridControlTextForMS

        //
        // Only an initialize search or a search where the search text
        // has been removed should be considered empty and will not be
        // submitted to the search engine.  Be sure to consider a cleared
        // Kind Search which always leaves that as an item in the grid.
        //
        private bool IsSearchEmpty()
        {
            // Works on the displayed text, which BuildSearchText ends with " in " plus the scope.
            // The search counts as empty when nothing remains once that tail is removed.
            string search1 = m_AQSSearchTextBlock.Text.Trim();
            string search2 = m_AQSSearch.Location;

            if (search1 == String.Empty)
            {
                return true;
            }

            // The tail matches what BuildSearchText appends: the location when one is set, and
            // otherwise the host name plus .SystemIndex. Example: on host PC1 with no words or
            // rows, " in PC1.SystemIndex" trims to "in PC1.SystemIndex", loses the tail, and
            // leaves nothing.
            if (String.IsNullOrEmpty(search2) == false)
            {
                search1 = search1.Replace("in " + search2, " ").Trim();
            }
            else
            {
                search1 = search1.Replace("in " + Dns.GetHostName() + ".SystemIndex", " ").Trim();
            }

            //
            // Only the default System.Kind grid was inserted but no value was set
            //
            if (search1 == String.Empty)
            {
                return true;
            }

            return false;
        }

        //
        // Build the Structured Query Syntax Text in the Query Grid in the MainWindow control.
        //
        private void BuildSearchText()
        {
            string Text = String.Empty;
            string RowText = String.Empty;
            string CtrlText = String.Empty;
            // The scope is read first. The grid text goes to m_AQSSearch.LocalText and, with the
            // search words and scope, into the text block.
            string ScopeText = m_AQSSearch.Location;

            // Rows are read from row 1 downward, cell by cell across every column. Row 0 is the
            // header.
            for (int r = 1; r < m_SearchGrid.RowDefinitions.Count; r++)
            {
                for (int c = 0; c < m_SearchGrid.ColumnDefinitions.Count; c++)
                {
                    System.Windows.UIElement Ctrl = GetControlAtRowColumn(r, c);
                    CtrlText = GetGridControlText(Ctrl, c);
                    if (String.IsNullOrEmpty(CtrlText) == false)
                    {
                        // Conjunctions get a space on each side, and the other pieces join with no
                        // separator. Example: the cells "(", "Author", an operator, "Smith", ")"
                        // and "AND" give a row that ends in ") AND ".
                        if ((CtrlText == "AND") || (CtrlText == "OR"))
                        {
                            RowText += " " + CtrlText + " ";
                        }
                        else
                        {
                            RowText += CtrlText;
                        }
                    }
                }
                // A row whose text trims to just "()" holds nothing but its parentheses and has an
                // end marker, so it is left out. A row with parentheses and AND is kept.
                if (RowText.Trim() != "()")
                {
                    Text += RowText;
                }
                RowText = String.Empty;
            }

            m_AQSSearch.LocalText = Text;

            // The displayed text is the search words, a space, the grid text and the scope tail,
            // which IsSearchEmpty strips again.
            m_AQSSearchTextBlock.Text = m_SearchWords.Text + ' ' + Text;
            if (String.IsNullOrEmpty(ScopeText) == false)
            {
                m_AQSSearchTextBlock.Text += " in " + ScopeText;
            }
            else
            {
                m_AQSSearchTextBlock.Text += " in " + Dns.GetHostName() + ".SystemIndex";
            }
        } // BuildSearchText()

        //
        // Build the Structured Query Syntax Text in the Query Grid in the MainWindow control.
        //
        private void BuildAQSSearchText()
        {
            string Text = String.Empty;
            string RowText = String.Empty;
            string CtrlText = String.Empty;

            // The same walk as BuildSearchText, using the AQS cell texts. The result and the
            // search words go to m_AQSSearch for SubmitSearch and Save, and the text block is not
            // touched.
            for (int r = 1; r < m_SearchGrid.RowDefinitions.Count; r++)
            {
                for (int c = 0; c < m_SearchGrid.ColumnDefinitions.Count; c++)
                {
                    System.Windows.UIElement Ctrl = GetControlAtRowColumn(r, c);
                    CtrlText = GetGridControlTextForAQS(Ctrl, c);
                    if (String.IsNullOrEmpty(CtrlText) == false)
                    {
                        if ((CtrlText == "AND") || (CtrlText == "OR"))
                        {
                            RowText += " " + CtrlText + " ";
                        }
                        else
                        {
                            RowText += CtrlText;
                        }
                    }
                }
                if (RowText.Trim() != "()")
                {
                    Text += RowText;
                }
                RowText = String.Empty;
            }

            m_AQSSearch.SearchWords = m_SearchWords.Text;
            
            m_AQSSearch.AQSText = Text;
        } // BuildAQSSearchText()

        //
        // Build the Structured Query Syntax Text in the Query Grid in the MainWindow control.
        //
        private void BuildMSSearchText()
        {
            string Text = String.Empty;
            string RowText = String.Empty;
            string CtrlText = String.Empty;

            // The same walk again, using the MS cell texts. It sets MSText for
            // SubmitSearchToExplorerButton and for Save, which builds it before calling
            // GetMSSearchProtocolText.
            for (int r = 1; r < m_SearchGrid.RowDefinitions.Count; r++)
            {
                for (int c = 0; c < m_SearchGrid.ColumnDefinitions.Count; c++)
                {
                    System.Windows.UIElement Ctrl = GetControlAtRowColumn(r, c);
                    CtrlText = GetGridControlTextForMS(Ctrl, c);
                    if (String.IsNullOrEmpty(CtrlText) == false)
                    {
                        if ((CtrlText == "AND") || (CtrlText == "OR"))
                        {
                            RowText += " " + CtrlText + " ";
                        }
                        else
                        {
                            RowText += CtrlText;
                        }
                    }
                }
                if (RowText.Trim() != "()")
                {
                    Text += RowText;
                }
                RowText = String.Empty;
            }

            m_AQSSearch.SearchWords = m_SearchWords.Text;

            m_AQSSearch.MSText = Text;
        } // BuildMSSearchText()
        #endregion
        #region On Control Changed Logic

        //
        // Return true if the search text holds nothing but white space.
        //
        private bool SearchIsEmpty(string s)
        {
            // Callers pass a string concatenation, which is never null even when both parts are
            // null.
            s = s.Trim();

            if (String.IsNullOrEmpty(s) == true)
            {
                return true;
            }

            return false;
        } // SearchIsEmpty

        //
        // Check that the search word contents does not (1) start with an illegal character
        // to start a search word or (2) contain any embedded illegal characters based on
        // what you would type search words to start a new search.
        //
        private bool CheckSearchWords()
        {
            //
            // We do not use a number symbol # although it is a valid MS Search "NOT" operator
            // because it conflicts with the Internet Treat file formatting
            //
            string BadStartCharacters = "`!@#$%^&_:;'/|";
            // A lone character from this wider set is refused outright. In longer text only words
            // that start with a BadStartCharacters character are dropped, so a leading ~, *, (, -,
            // + or similar is allowed there.
            string IllegalStartCharacters = "!@#$%^&_:;'/|~*()-+=\"<>.";
            
            string SWD = m_SearchWords.Text.Trim();

            // IndexOf with the one-character text tests membership in the set. Example: "*" on its
            // own is refused, while the single word "*.doc" passes both checks.
            if ((SWD.Length == 1) &&
                (IllegalStartCharacters.IndexOf(SWD) > -1))
            {
                System.Windows.MessageBox.Show("Your Search Word is illegal !", "Illegal Words", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            char[] delimiterChars = { ' ' };
            // Words are split on spaces only and empty entries are dropped, so each word has a
            // first character to test.
            string[] SearchWordsArray = m_SearchWords.Text.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

            bool IsIllegal = false;

            for (int i = 0; i < SearchWordsArray.Length; i++)
            {
                // A word whose first character is in BadStartCharacters is blanked. Example: in
                // "report #draft memo", the word "#draft" is blanked.
                if (BadStartCharacters.IndexOf(SearchWordsArray[i][0]) > -1)
                {
                    SearchWordsArray[i] = String.Empty;
                    IsIllegal = true;
                }

            }

            if (IsIllegal == true)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show("Your Search Words contain illegal characters. Click OK to remove them or Cancel your search.", "Illegal Characters", MessageBoxButton.OKCancel, MessageBoxImage.Error);

                if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
                else
                {
                    // On OK the text is rebuilt from the remaining words with single spaces and
                    // trimmed, which gives "report memo" in the example above. Cancel stops the
                    // search.
                    m_SearchWords.Text = String.Empty;
                    foreach (String s in SearchWordsArray)
                    {
                        if (String.IsNullOrEmpty(s) == false)
                        m_SearchWords.Text += s + ' ';
                    }
                    m_SearchWords.Text = m_SearchWords.Text.Trim() ;
                }
            }

            return true;
        } // CheckSearchWords

        public void OnPropertyComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignored while the skip flag is raised, as AddSearchControls, RefreshPropertyCmbs and
            // KindReset do while they set selections themselves.
            if (m_SkipPropertyComboChangeMessage == false)
            {
                PropertyComboBox PCmb = sender as PropertyComboBox;
                OperatorComboBox OpsCmb = GetControlAtRowColumn(PCmb.row, (int)ControlCols.OPERATOR) as OperatorComboBox;

                if (PCmb.SelectedIndex != -1)
                {
                    String SelectedPropertyName = String.Empty;
                    // SelectedValue can be null for the chosen item, and then the item's own
                    // PropertyName is used.
                    if (PCmb.SelectedValue == null)
                    {
                        SelectedPropertyName = (PCmb.SelectedItem as File_PropertyInfo).PropertyName;
                    }
                    else
                    {
                        SelectedPropertyName = PCmb.SelectedValue.ToString();
                    }

                    //
                    // Do not update the accepted list but rather the tmp list (m_CurrentKindsList)
                    // We need to save this one for resetting the combo list when new kinds
                    // are selected.
                    //
                    if (SelectedPropertyName == "Switch.To.AllSystem")
                    {
                        // Switching to all properties swaps allmessage for defmessage, adds
                        // system, then clears the selection and refreshes the combo. Clearing
                        // fires this handler again with index -1, which only resets the operator.
                        // SortedList.Add throws on a key that is already present, so defmessage
                        // and system must be absent at this point.
                        m_CurrentKindsList.Remove("allmessage");
                        m_CurrentKindsList.Add("defmessage", 1);
                        m_CurrentKindsList.Add("system", 1);
                        PCmb.SelectedIndex = -1;
                        PCmb.Refresh();
                        return;
                    }
                    else if (SelectedPropertyName == "Switch.To.Default")
                    {
                        // The reverse switch removes system and defmessage and puts allmessage
                        // back, so a later switch to all properties finds its keys free.
                        m_CurrentKindsList.Remove("system");
                        m_CurrentKindsList.Remove("defmessage");
                        m_CurrentKindsList.Add("allmessage", 1);
                        PCmb.SelectedIndex = -1;
                        PCmb.Refresh();
                        return;
                    }

                    //
                    // Insert the ValueComboBox or the TextBox, CheckBox or DateControl etc.
                    // into the row.
                    //
                    RemoveControlAtRowColumn(PCmb.row, (int)ControlCols.VALUE);

                    // With the old value control removed, m_FPC.GetPropertyDisplayType picks the
                    // new one. A display type outside the five tested leaves the value cell empty,
                    // which the text builders skip as a null cell.
                    File_Properties.PROPDESC_DISPLAYTYPE dt = m_FPC.GetPropertyDisplayType(SelectedPropertyName); 
                    if (dt == File_Properties.PROPDESC_DISPLAYTYPE.PDDT_STRING)
                    {
                        // Four folder and path properties get the folder picker. ItemTypeText and
                        // FileExtension get the file-type picker, told apart by its last flag, and
                        // only ItemTypeText's text changes rebuild the search text as the user
                        // types.
                        if ((SelectedPropertyName == "System.ItemFolderPathDisplayNarrow") ||
                            (SelectedPropertyName == "System.ItemFolderNameDisplay" ) ||
                            (SelectedPropertyName == "System.ItemFolderPathDisplay") ||
                            (SelectedPropertyName == "System.ItemPathDisplay"))
                        {
                            ValueFolderSelect VCmb = new ValueFolderSelect(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName, this);
                            VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                            VCmb.m_FolderPnl.m_FolderTxt.TextChanged += new TextChangedEventHandler(OnGridControlTextChanged);
                            VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                            Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                            Grid.SetRow(VCmb, PCmb.row);
                            m_SearchGrid.Children.Add(VCmb);
                        }
                        else if (SelectedPropertyName == "System.ItemTypeText")
                        {
                            ValueFileTypeSelect VCmb = new ValueFileTypeSelect(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName, this, false);
                            VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                            VCmb.m_FileTypePnl.m_FileTypeTxt.TextChanged += new TextChangedEventHandler(OnGridControlTextChanged);
                            VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                            Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                            Grid.SetRow(VCmb, PCmb.row);
                            m_SearchGrid.Children.Add(VCmb);
                        }
                        else if (SelectedPropertyName == "System.FileExtension")
                        {
                            ValueFileTypeSelect VCmb = new ValueFileTypeSelect(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName, this, true);
                            VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                            VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                            Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                            Grid.SetRow(VCmb, PCmb.row);
                            m_SearchGrid.Children.Add(VCmb);
                        }
                        else
                        {
                            ValueAnyCharacterTextBox VCmb = new ValueAnyCharacterTextBox(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName, this);
                            VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                            VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                            Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                            Grid.SetRow(VCmb, PCmb.row);
                            m_SearchGrid.Children.Add(VCmb);
                        }
                    }

                    if (dt == File_Properties.PROPDESC_DISPLAYTYPE.PDDT_NUMBER)
                    {
                        ValueNumericCharacterTextBox VCmb = new ValueNumericCharacterTextBox(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName, this);
                        VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                        VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                        Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                        Grid.SetRow(VCmb, PCmb.row);
                        m_SearchGrid.Children.Add(VCmb);

                    }

                    if (dt == File_Properties.PROPDESC_DISPLAYTYPE.PDDT_BOOLEAN)
                    {
                        ValueTrueFalse VCmb = new ValueTrueFalse(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName, this);
                        VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                        VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                        List<String> ValuesList = new List<String>();
                        // When the property lists exactly two values, they are sorted: the first
                        // names the false button and the second the true one. Example: "Yes" and
                        // "No" sort to "No", "Yes", so No is the false button. With any other
                        // count the control keeps its own button names.
                        m_FPC.GetValuesForProperty(SelectedPropertyName, ref ValuesList);
                        if (ValuesList.Count == 2)
                        {
                            ValuesList.Sort();
                            VCmb.FalseButtonName = ValuesList[0];
                            VCmb.TrueButtonName = ValuesList[1];
                        }
                        Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                        Grid.SetRow(VCmb, PCmb.row);
                        m_SearchGrid.Children.Add(VCmb);
                    }
                    //
                    // Add a date range picker control for a property of PDDT_DATETIME.
                    //
                    if (dt == File_Properties.PROPDESC_DISPLAYTYPE.PDDT_DATETIME)
                    {
                        ValueDateOrRangeSelect VCmb = new ValueDateOrRangeSelect(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName, this);
                        VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                        VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                        Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                        Grid.SetRow(VCmb, PCmb.row);
                        m_SearchGrid.Children.Add(VCmb);
                    }

                    if (dt == File_Properties.PROPDESC_DISPLAYTYPE.PDDT_ENUMERATED)
                    {
                        ValueComboBox VCmb = new ValueComboBox(PCmb.row, (int)ControlCols.VALUE, m_SearchGrid, SelectedPropertyName);
                        VCmb.LostFocus += new RoutedEventHandler(OnGridControlLostFocus);
                        VCmb.SelectionChanged += new SelectionChangedEventHandler(OnValueComboBoxSelectionChanged);
                        VCmb.ToolTip = m_FPC.GetToolTipForProperty(SelectedPropertyName);
                        // Enumerated properties get a non-editable list of the property's values,
                        // sorted. Its selection handler feeds kind references and rebuilds the
                        // text.
                        VCmb.Items.Clear();
                        VCmb.IsEditable = false;

                        List<String> ValuesList = new List<String>();
                        m_FPC.GetValuesForProperty(SelectedPropertyName, ref ValuesList);

                        ValuesList.Sort();

                        foreach (String s in ValuesList)
                        {
                            VCmb.Items.Add(s);
                        }

                        Grid.SetColumn(VCmb, (int)ControlCols.VALUE);
                        Grid.SetRow(VCmb, PCmb.row);
                        m_SearchGrid.Children.Add(VCmb);
                    }
                }
                // A real property choice, and also a cleared selection, resets the operator to its
                // first entry. The two switch items return earlier and leave the operator as it
                // was.
                OpsCmb.SelectedIndex = 0;
            }
        } // OnPropertyComboBoxSelectionChanged()

        // 
        // The user selected And, Or or Close to finish the sentence -- if we selected the "close" condition then
        // remove any of the rows that would follow the current one.  If we selected And or Or then add a new row of controls
        // to the grid for another search phrase.
        //
        public void OnLogicalComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            LogicalComboBox LogCmb = (LogicalComboBox)sender;
            // The end marker trims every row below this one, by its attached row. Any other choice
            // on the last row appends a row, while a change on an inner row leaves the grid as it
            // is.
            if ((string)LogCmb.SelectedValue == ".")
            {
                SearchGridRemoveRowsAfter(Grid.GetRow((UIElement)sender));
            }
            else
            {
                if (LogCmb.row == (m_SearchGrid.RowDefinitions.Count - 1))
                {
                    AddNewRowToSearchGrid();
                }
            }
        }

        /// <summary>
        /// Keeps the reference counts behind smart property selection, using a key that is the
        /// value lowercased with spaces replaced by the null character. An added key starts at 0
        /// and gains 1 for each further reference, so the count is references minus one. A removed
        /// key above 0 is decremented; at 0 it is deleted, and with auto-delete on, every property
        /// combo is refreshed and rows whose property no longer fits are gathered for removal.
        /// Example: two rows choosing Document give document 1; dropping one leaves 0, and dropping
        /// the second deletes the key.
        /// </summary>
        public void KindReset(PropertyComboBox PCmb, List<String> Added, List<String> Removed)
        {
            // The caller's row is saved before PCmb is reused in the loop below. That row is the
            // one moved to the end when rows are deleted.
            int SavedCurrentRow = PCmb.row;

            foreach (String s in Added)
            {
                String k = s.Replace(' ', '\0').ToLower();

                if (m_CurrentKindsList.ContainsKey(k) == false)
                {
                    m_CurrentKindsList.Add(k, 0);
                }
                else
                {
                    m_CurrentKindsList[k]++;
                }
            }

            if (Removed.Count > 0)
            {
                foreach (String s in Removed)
                {
                    String k = s.Replace(' ', '\0').ToLower();

                    if (m_CurrentKindsList.ContainsKey(k) == true)
                    {
                        if (m_CurrentKindsList.Values[m_CurrentKindsList.IndexOfKey(k)] > 0)
                        {
                            m_CurrentKindsList[k]--;
                            continue;
                        }

                        // Remove the current item in the case the Property was removed.
                        m_CurrentKindsList.Remove(k);

                        if (m_AutoDeleteByKind == true)
                        {
                            List<int>PropsToRemove = new List<int>();

                            //
                            // Refresh the Property Combo box in the current row.
                            //
                            for (int i = 0; i < m_SearchGrid.Children.Count; i++)
                            {
                                if ((Grid.GetRow(m_SearchGrid.Children[i]) > 0) &&
                                    (Grid.GetColumn(m_SearchGrid.Children[i]) == (int)ControlCols.PROPERTY))
                                {
                                    File_PropertyInfo f = null;
                                    // PCmb is reassigned to each grid combo in turn, and
                                    // SavedCurrentRow keeps the caller's row.
                                    PCmb = (PropertyComboBox)m_SearchGrid.Children[i];
                                    if (PCmb.SelectedIndex > -1)
                                    {
                                        f = PCmb.SelectedItem as File_PropertyInfo;
                                    }

                                    PCmb.Refresh();

                                    // A row with no property chosen is never marked. A row whose
                                    // property survives the refresh is selected again under the
                                    // skip flag, and one whose property does not survive is listed
                                    // by row.
                                    if (f != null)
                                    {
                                        if (PCmb.ShouldBeIncluded(f) == true)
                                        {
                                            m_SkipPropertyComboChangeMessage = true;
                                            PCmb.SelectedItem = f;
                                            m_SkipPropertyComboChangeMessage = false;
                                        }
                                        else
                                        {
                                            PropsToRemove.Add(PCmb.row);
                                        }
                                    }
                                }
                            }

                            if (PropsToRemove.Count > 0)
                            {
                                // The message names only the first removed value.
                                if (m_PromptOnAutoDelete == true)
                                {
                                    String UserMsg = "You have removed reference to " + Removed[0] + ". All rows with properties for " 
                                        + Removed[0] + " will be removed.";
                                    MessageBox.Show(UserMsg, "Delete Properties for removed Kind Reference.",
                                        MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                                // The caller's row is kept and moved to the end while the listed
                                // rows are removed.
                                ResetSearchGridAfterKindChange(SavedCurrentRow, PropsToRemove);
                            }
                        } 
                    }
                }
            }
        }

        public void OnValueComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (m_SmartPropertySelection == true)
            {
                ValueComboBox VCmb = sender as ValueComboBox;
                PropertyComboBox PCmb = GetControlAtRowColumn(VCmb.row, (int)ControlCols.PROPERTY) as PropertyComboBox;
                // Only System.Kind rows affect the kinds list: the items leaving the selection are
                // dropped and those entering it are counted, in a single KindReset call. The text
                // is rebuilt for any value combo change.
                if (PCmb.SelectedValue.ToString() == "System.Kind")
                {
                    List<String> Added = new List<String>();
                    List<String> Removed = new List<String>();

                    foreach (String s in e.RemovedItems)
                    {
                        Removed.Add(s);
                    }

                    foreach (String s in e.AddedItems)
                    {
                        Added.Add(s);
                    }

                    KindReset(PCmb, Added, Removed);

                }
            }

            BuildSearchText();
        }

        //
        // This is complicated but is necessary.  We need to verify that what user entered
        // is actually in the list of props we just did a search on, but since the text
        // box is editable we have to set a flag on type change and then check the validity
        // of the file type or ext entered based on the text box's text.
        //
        private void VerifyFileType(ValueFileTypeSelect v)
        {
            // The text is recorded before the check, so OnGridControlLostFocus checks again only
            // after the text changes.
            v.m_SelectedText = (v.m_FileTypePnl.m_FileTypeTxt.Text);

            // A match needs a shell type whose description equals the text exactly and whose
            // extension m_SFT.MoveToValue accepts. Its kind is then stored on the control and,
            // with smart selection on, counted as a reference. The first such match ends the
            // method.
            foreach (Shell_TypeInfo s in m_ShellTypesList)
            {
                if (s.Description == v.m_FileTypePnl.m_FileTypeTxt.Text)
                {
                    if (m_SFT.MoveToValue(s.Extension) == true)
                    {
                        v.m_SelectedKind = m_SFT.GetKind();
                        if (m_SmartPropertySelection == true)
                        {
                            List<String> Added = new List<String>();
                            List<String> Removed = new List<String>();
                            Added.Add(v.m_SelectedKind);
                            PropertyComboBox PCmb = GetControlAtRowColumn(v.row, (int)ControlCols.PROPERTY) as PropertyComboBox;

                            KindReset(PCmb, Added, Removed);
                        }
                        return;
                    }
                }
            }

            // With no match the user is warned. A kind recorded from an earlier valid entry is
            // cleared and its reference dropped, which can delete rows through KindReset.
            System.Windows.MessageBox.Show("Warning this is an invalid file type or extension", "Ivalid Type", MessageBoxButton.OK, MessageBoxImage.Warning);
            //
            // Check that we are switching it in System Kinds (remove reference), then if we are not in use it
            //
            if (v.m_SelectedKind != String.Empty)
            {
                String OldKind = v.m_SelectedKind;
                v.m_SelectedKind = String.Empty;
                if (m_SmartPropertySelection == true)
                {
                    List<String> Added = new List<String>(); 
                    List<String> Removed = new List<String>();
                    // OldKind's reference is dropped.
                    Removed.Add(OldKind);

                    PropertyComboBox PCmb = GetControlAtRowColumn(v.row, (int)ControlCols.PROPERTY) as PropertyComboBox;

                    KindReset(PCmb, Added, Removed);
                }
            }
        }

        //
        // Controls in the query grid should call the Build Search Text Method
        // when thier focus is lost or other condition are met like the selection
        // changed.
        //
        private void OnGridControlLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // A file-type control with text is checked only when no kind is recorded yet or its
            // text differs from what was last checked. Moving focus away from an unchanged valid
            // entry therefore neither warns nor counts the kind again.
            if (sender.GetType().Name == "ValueFileTypeSelect")
            {
                ValueFileTypeSelect v = sender as ValueFileTypeSelect;
                if (v.m_FileTypePnl.m_FileTypeTxt.Text != String.Empty)
                {
                    if ((v.m_SelectedKind == String.Empty) ||
                        (v.m_FileTypePnl.m_FileTypeTxt.Text != v.m_SelectedText))
                    {
                        VerifyFileType(v);
                    }
                }
            }

            // The displayed text is rebuilt whichever control sent the event.
            BuildSearchText();
        }

        //
        // When a grid control other than the droplist combos is
        // changed we need to call the Build search text method.
        //
        private void OnGridControlTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            BuildSearchText();
        }

        private void OnSearchInIndexBtnClick(object sender, RoutedEventArgs e)
        {
            m_SearchInIndexBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInIndexOnButton"];
            m_SearchInDisksBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInDisksOffButton"];
            m_SearchIndexMenuItem.IsChecked = true;
            m_SearchDiskMenuItem.IsChecked = false;

            // An empty Location means the system index, and BuildSearchText and Save then write
            // the host name plus .SystemIndex. The Search button is enabled again and the default
            // send button comes back from settings, leaving the Esc choice alone.
            m_AQSSearch.Location = string.Empty;
            m_SearchBtn.IsEnabled = true;

            Properties.Settings userSettings = new Properties.Settings();
            SetButtonBehaviors(userSettings.s_DefaultSendSearchTo);

            BuildSearchText();
        }

        private void OnSearchInDisksBtnClick(object sender, RoutedEventArgs e)
        {
            m_SearchInIndexBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInIndexOffButton"];
            m_SearchInDisksBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInDisksOnButton"];
            m_SearchIndexMenuItem.IsChecked = false;
            m_SearchDiskMenuItem.IsChecked = true;

            WindowInteropHelper helper = new WindowInteropHelper(this);

            SylaTix.Shell_FolderBrowse sfd = new SylaTix.Shell_FolderBrowseClass();
            String SPath = sfd.Browse(helper.Handle.ToInt32(), "Please Select a folder.");
            // A chosen folder becomes the location. Disk searches disable the Search button and
            // make Explorer the default. A cancel with no folder set before switches the index
            // buttons back, and a cancel with a folder already set keeps the disk scope.
            if (String.IsNullOrEmpty(SPath) == false)
            {
                m_AQSSearch.Location = SPath;
                SetButtonBehaviors(0, -1);
                m_SearchBtn.IsEnabled = false;
            }
            else if (String.IsNullOrEmpty(m_AQSSearch.Location) == true)
            {
                m_SearchInIndexBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInIndexOnButton"];
                m_SearchInDisksBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInDisksOffButton"];
                m_SearchIndexMenuItem.IsChecked = true;
                m_SearchDiskMenuItem.IsChecked = false;
            }

            BuildSearchText();
        }

        #endregion
        #region Class Event Handlers

        private void OnClickShowInsertButtons(object sender, RoutedEventArgs e)
        {
            // The flag is flipped first, because ToggleInsertRowButtons reads it to decide between
            // adding and removing buttons.
            m_ShowInsertRowButtons = !m_ShowInsertRowButtons;
            m_ShowInsertBtnsMenuItem.IsChecked = m_ShowInsertRowButtons;
            ToggleInsertRowButtons();
        }

        private void OnClickInsertRowButton(object sender, RoutedEventArgs e)
        {
            InsertRowBtn el = (InsertRowBtn)sender;
            // The button's row field is the row above the gap, so the new row is inserted at that
            // row plus one, and the rows from there move down.
            InsertRow(el.row + 1);
            BuildSearchText();
        }

        private void OnClickShowDeleteButtons(object sender, RoutedEventArgs e)
        {
            // As with insert buttons, the flag is flipped before ToggleDeleteRowButtons reads it.
            m_ShowDeleteRowButtons = !m_ShowDeleteRowButtons;
            m_ShowDeleteBtnsMenuItem.IsChecked = m_ShowDeleteRowButtons;
            ToggleDeleteRowButtons();
        }

        private void OnClickDeleteRowButton(object sender, RoutedEventArgs e)
        {
            // The confirmation setting is read again on each click.
            Properties.Settings userSettings = new Properties.Settings();
            if (userSettings.s_PromptOnRowDelete == true)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to DELETE the current row.", "Delete Row", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            DeleteRowBtn el = (DeleteRowBtn)sender;
            DeleteRow(el.row);
            BuildSearchText();
        }

        private void SubmitSearch()
        {
            // Search words are checked first and may be rewritten. The AQS text is then built and
            // submitted, and an empty query opens a saved search file and runs it instead.
            if (CheckSearchWords() == true)
            {
                BuildAQSSearchText();

                if (SearchIsEmpty(m_AQSSearch.SearchWords + m_AQSSearch.AQSText) == false)
                {
                    m_AQSSearch.SubmitAQSSearch();
                }
                else
                {
                    OpenSearchFile(true);
                }
            }
        }

        private void OnClickSubmitButton(object sender, RoutedEventArgs e)
        {
            SubmitSearch();
        }

        private void SubmitSearchToExplorerButton()
        {
            // The Explorer path skips the search-word check and builds the MS form. An empty query
            // likewise falls back to opening and running a saved file.
            BuildMSSearchText();

            if (SearchIsEmpty(m_AQSSearch.SearchWords + m_AQSSearch.MSText) == false)
            {
                m_AQSSearch.SubmitAQSSearch_To_Explorer();
            }
            else
            {
                OpenSearchFile(true);
            }
        }

        private void OnClickSubmitToExplorerButton(object sender, RoutedEventArgs e)
        {
            SubmitSearchToExplorerButton();
        }

        private void SetMenuBehavior(int menuShow) // 0 = Always, 1 = Never, 2 = AutoHide
        {
            // 0 shows the menu; 1 and 2 hide it, and under 2 (auto-hide) OnKeyDown shows it again
            // on Alt. m_MenuOffset feeds the grid growth check. The two minimum heights differ by
            // the menu's 20: 380 against 360, and the window grows or shrinks by 20 only when the
            // menu really appears or goes.
            if (menuShow == 0)
            {
                if (m_SAMainMenu.Visibility != Visibility.Visible)
                {
                    this.Height += m_MenuHeight;
                }
                m_SAMainMenu.Visibility = Visibility.Visible;
                m_MenuOffset = m_MenuHeight;
                this.MinHeight = m_WindowHeightWithMenu;
            }
            else // if (menuShow == 1) or 2
            {
                if (m_SAMainMenu.Visibility == Visibility.Visible)
                {
                    this.Height -= m_MenuHeight;
                }
                m_SAMainMenu.Visibility = Visibility.Collapsed;
                m_MenuOffset = 0;
                this.MinHeight = m_WindowHeightNoMenu;
            }
        }

        //
        // What we need to do is determine whether one and only one of the defaults should be set. Disabling one
        // of the buttons causes the other to fire wildly
        //
        private void SetButtonBehaviors(int send, int esc = -1) // send: 0 = Explorer, otherwise Search; esc: -1 = leave as is, 0 = Clear, otherwise Close
        {
            // Exactly one of the two send buttons is made the default, so Enter goes to a single
            // target. OnContentRendered and OpenSearchFile read m_SearchBtn.IsDefault to choose
            // how to run a loaded query.
            if (send == 0)
            {
                m_ExplorerBtn.IsDefault = true;
                m_SearchBtn.IsDefault = false;
            }
            else
            {
                m_ExplorerBtn.IsDefault = false;
                m_SearchBtn.IsDefault = true;
            }

            // With esc at -1 only the send default changes; the scope handlers call it that way.
            if (esc != -1)
            {
                //
                // Esc key behavior
                //
                if (esc == 0)
                {
                    m_ClearSearchBtn.IsCancel = true;
                    m_CloseBtn.IsCancel = false;
                }
                else
                {
                    m_ClearSearchBtn.IsCancel = false;
                    m_CloseBtn.IsCancel = true;
                }
            }
        }
        private void OnClickOptionsButton(object sender, RoutedEventArgs e)
        {
            OptionsWindow optsWnd = new OptionsWindow();
            optsWnd.ShowDialog();

            // Settings are read again after the dialog; the flags are applied again, and the row
            // buttons are added or removed where their setting differs from what is shown.
            Properties.Settings userSettings = new Properties.Settings();

            m_AutoDeleteByKind = userSettings.s_AutoDeleteByKind;
            m_PromptOnAutoDelete = userSettings.s_PromptOnAutoDelete;

            if (userSettings.s_DeleteButtonsOn != m_ShowDeleteRowButtons)
            {
                m_ShowDeleteRowButtons = userSettings.s_DeleteButtonsOn;
                m_ShowDeleteBtnsMenuItem.IsChecked = m_ShowDeleteRowButtons;
                ToggleDeleteRowButtons();
            }
            if (userSettings.s_InsertButtonsOn != m_ShowInsertRowButtons)
            {
                m_ShowInsertRowButtons = userSettings.s_InsertButtonsOn;
                m_ShowInsertBtnsMenuItem.IsChecked = m_ShowInsertRowButtons;
                ToggleInsertRowButtons();
            }

            SetButtonBehaviors(userSettings.s_DefaultSendSearchTo,
                               userSettings.s_EscKeyBehavior);

            m_MenuBehavior = userSettings.s_MenuShow;

            SetMenuBehavior(m_MenuBehavior);

            // Turning smart selection on clears the search without a confirmation prompt, which
            // also resets the kinds list. Either change refreshes the property combos.
            if (userSettings.s_SmartPropertySelection != m_SmartPropertySelection )
            {
                m_SmartPropertySelection = userSettings.s_SmartPropertySelection;
                if (m_SmartPropertySelection == true)
                {
                    ClearSearch(true, true);
                }
                RefreshPropertyCmbs();
            }

            // The rendering mode is applied to the live window only when it has changed.
            if (userSettings.s_SoftwareRendering != m_SoftwareRendering)
            {
                m_SoftwareRendering = userSettings.s_SoftwareRendering;
                SetRenderingMode(m_SoftwareRendering);
            }
        }

        private void OnClickHelp(object sender, RoutedEventArgs e)
        {
            // The help file path is relative, so it resolves against the current working
            // directory.
            System.Windows.Forms.Help.ShowHelp(null, "Help\\SAHelp.chm");
        }

        private void OnMenuSupportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The support page is opened through shell execute in the browser executable named
                // in FileName. A failure to start is shown to the user.
                Process link = new Process();
                link.StartInfo.FileName = "IExplore.exe";
                link.StartInfo.Arguments = "http://www.vendor.example/Support/default.html";
                link.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                link.StartInfo.UseShellExecute = true;
                link.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                   "An Error occured starting Internet Explorer.", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnMenuLicenseClick(object sender, RoutedEventArgs e)
        {
            LicenseWindow LicWnd = new LicenseWindow();
            LicWnd.ShowDialog();
        }

        private void OnMenuAboutClick(object sender, RoutedEventArgs e)
        {
            AboutWindow AboutWnd = new AboutWindow();
            AboutWnd.ShowDialog();
        }

        //
        // Try to download the version file and compare the current one against it.
        //
        public static void CheckForUpdates()
        {
            try
            {
                // The version file is downloaded into the assembly's own folder as Version.txt,
                // replacing any earlier copy, and only its first line is read.
                Uri FileUri = new Uri("http://www.vendor.example/download/Version.txt");

                WebClient Web = new WebClient();

                Assembly assem = Assembly.GetAssembly(typeof(AboutWindow));
                AssemblyName an = assem.GetName();

                string WorkingDirectory = assem.Location;
                Web.UseDefaultCredentials = true;
                Web.DownloadFile(FileUri, Path.GetDirectoryName(WorkingDirectory) + @"\Version.txt");

                string VersionString = String.Empty;
                using (StreamReader VersionFile = File.OpenText(Path.GetDirectoryName(WorkingDirectory) + @"\Version.txt"))
                {
                    VersionString = VersionFile.ReadLine();

                    VersionFile.Close();
                }

                // Any difference from the running assembly's version string counts as an update,
                // whether newer or not. Yes opens the update page and shuts the application down.
                if (VersionString != an.Version.ToString())
                {
                    MessageBoxResult result = MessageBox.Show("There is a new version of your software available. Do you want to get it now.", "New Version", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        Process UpdatePage = new Process();
                        UpdatePage.StartInfo.FileName = "IExplore.exe";
                        UpdatePage.StartInfo.Arguments = "http://www.vendor.example/download/update.aspx";
                        UpdatePage.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                        UpdatePage.StartInfo.UseShellExecute = true;
                        UpdatePage.Start();
                        Application.Current.Shutdown();
                    }
                }
                else
                {
                    MessageBox.Show("Your software is up to date.", "Checking for Updates.", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception e)
            {
                // Download, file and read failures all end in this one message.
                System.Windows.MessageBox.Show(e.Message, "Error Checking for Updates.",
                   MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void OnMenuCheckforUpdatesClick(object sender, RoutedEventArgs e)
        {
            // The check runs on the UI thread, so the wait cursor covers the blocking download.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            CheckForUpdates();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        //
        // This handles any main menu item key hotkeys.  We have to make sure we don't
        // close the menu when these are selected.
        //
        private bool IsMainMenuItemKey(Key k)
        {
            // Each top-level header's access key is the character after its first underscore, and
            // the key's name is compared with it without regard to case. Example: the header
            // "_File" gives indexOf_ 1 and the letter F, which matches Key.F.
            for (int i = 0; i < m_SAMainMenu.Items.Count; i++)
            {
                MenuItem m = m_SAMainMenu.Items[i] as MenuItem;

                int indexOf_ = m.Header.ToString().IndexOf('_') + 1;
                if ((indexOf_ > 0) && (indexOf_ <= m.Header.ToString().Length))
                {
                    if (k.ToString().ToUpper() == m.Header.ToString().Substring(indexOf_, 1).ToUpper())
                    {
                        return true;
                    }
                }
            }
            return false; 
        }
        //
        // This was created to handle the autohide or no show behaviors for the
        // menu item on the top of the Search Assist screen.  The menu item will be
        // shown by pressing the Alt key.
        //
        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1 opens help in any menu mode.
            if (e.Key == Key.F1)
            {
                OnClickHelp(null, null);
                return;
            }

            // Only auto-hide mode reacts. Alt arrives as Key.System with the real key in SystemKey
            // and shows the menu; other Alt combinations hide it unless they are a menu access
            // key.
            if (m_MenuBehavior == 2)
            {
                if (e.Key == Key.System)
                {
                    if ((e.SystemKey == Key.LeftAlt) || (e.SystemKey == Key.RightAlt))
                    {
                        SetMenuBehavior(0);
                    }
                    else if (IsMainMenuItemKey(e.SystemKey) == false)
                    {
                        SetMenuBehavior(1);
                    }
                }
                else
                {
                    //
                    // Also if we are showing the main menu it had focus
                    // and we should hide it on any key.
                    // 
                    if (m_SAMainMenu.Visibility == Visibility.Visible)
                    {
                        // Once the menu is shown, any plain key other than an access key hides it
                        // again.
                        if (IsMainMenuItemKey(e.Key) == false)
                        {
                            SetMenuBehavior(1);
                        }
                    }
                }
            }
        } // onKeyDown()

        //
        // This was created to handle the autohide or no show behaviors for the
        // menu item on the top of the Search Assist screen.  The menu item must capture
        // any and all key strokes including arrow and Key.Return to allow them to be
        // used to select the menu options.
        //
        private void OnMenuItemKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (m_MenuBehavior == 2)
            {
                // In auto-hide mode, arrow keys and access keys keep the menu open for navigation,
                // and any other key hides it.
                if ((e.Key != Key.Right) && 
                    (e.Key != Key.Left) && 
                    (e.Key != Key.Up) && 
                    (e.Key != Key.Down) &&
                    (IsMainMenuItemKey(e.Key) == false))
                {
                    SetMenuBehavior(1);
                }
            }
        } // onMenuItemKeyDown()

        //
        // Clear the autoHide item off the menu once it has been clicked.
        //
        private void ClearAutoHideOnMenuItemClick(object sender, RoutedEventArgs e)
        {
            if (m_MenuBehavior == 2)
            {
                SetMenuBehavior(1);
            }
        } // ClearAutoHideOnMenuItemClick()

        //
        // Handle the mouse up event for the main window so we can hide the auto-hidden
        // main Menu on the screen.
        //
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_MenuBehavior == 2)
            {
                SetMenuBehavior(1);
            }
        } // OnMouseUp()

        //
        // Prompt the user before clearing the search
        //
        private bool PromptBeforeClear()
        {
            Properties.Settings userSettings = new Properties.Settings();
            // With prompting off, clearing goes ahead; with it on, only Yes does.
            if (userSettings.s_PromptOnClear == true)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to clear your search ?", "Clear - Are You Sure ?", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        private void ClearSearchNoPrompts()
        {
            // Rows after 1 are dropped first, then row 1's cells in columns 0 to 6 are removed;
            // AddSearchControls puts the delete button back when it is shown. The insert button in
            // column 7 stays.
            SearchGridRemoveRowsAfter(1);

            for (int i = 0; i <= (int)ControlCols.REMOVE_ROW; i++)
            {
                RemoveControlAtRowColumn(1, i);
            }

            // The smart flag is read again from settings, which undoes any session-only switch-off
            // made by ParseAndLoadAQSQuery. With the flag on, the kinds list returns to its two
            // starting entries.
            Properties.Settings userSettings = new Properties.Settings();
            m_SmartPropertySelection = userSettings.s_SmartPropertySelection;
            if (m_SmartPropertySelection == true)
            {
                m_CurrentKindsList.Clear();
                m_CurrentKindsList.Add("default", 1);
                m_CurrentKindsList.Add("allmessage", 1);
            }

            //
            // Add the 1st row back in the case we are clearing after an inital search was
            // done and returned no hits.
            //
            AddSearchControls(m_SearchGrid.RowDefinitions.Count - 1);
            BuildSearchText();
            m_SearchWords.Text = String.Empty;
        }

        //
        // A search is empty if the m_MainWindow.m_SearchWords.Text contains no words and the
        // Structured Query Grid contains only the container item named System.Search.Kind left
        // over from a clear Kind search, that will be automatically executed on clicking the
        // submit button.
        //
        private bool ClearSearch(bool noPrompt = false, bool NoCancel = false)
        {
            // An empty search offers no save, clears nothing and counts as cleared.
            if (IsSearchEmpty() == true)
            {
                return true;
            }

            // Unsaved work is judged by comparing the displayed text with the text recorded at the
            // last save or load. If the user agrees, Save runs, and the clear goes on even when
            // its dialog is cancelled.
            if ((m_AQSSearchTextBlock.Text != m_LastSavedText) && (PromptToSaveFile()))
            {
                Save();
            }

            // noPrompt skips only the confirmation. OnClosing and the options handler pass it.
            if ((noPrompt == true) || (PromptBeforeClear()))
            {
                ClearSearchNoPrompts();

                return true;
            }
            return false;
        }

        private void OnClearSearchBtnClick(object sender, RoutedEventArgs e)
        {
            ClearSearch();
        }

        /// <summary>
        /// Refills the grid from saved AQS text, one parsed row per grid row from row 1. Each row
        /// is set left to right, and choosing AND or OR on the last row appends the next row
        /// through OnLogicalComboBoxSelectionChanged, so row r+1 exists for the next parsed row.
        /// Any exception, including those thrown for an empty field, clears the grid, reports the
        /// error and returns false.
        /// </summary>
        private bool ParseAndLoadAQSQuery(string text)
        {
            try
            {
                (System.Windows.Application.Current as App).m_LastIssuedSearchText = text;
                // The raw text is kept on the App first, and AQS_Parser then splits it into
                // Parsed_Row items.
                AQS_Parser parser = new AQS_Parser(text);
                int r = 1;
                int i = 0;

                for (; i < parser.Items.Count; i++)
                {
                    AQS_Parser.Parsed_Row pr = parser.Items[i] as AQS_Parser.Parsed_Row;

                    //
                    // There is already 1 blank strucured query grid added by the constructor of the Main window so we
                    // are ready to add the 1st row.
                    //
                    if (pr.LeftParenText == String.Empty)
                    {
                        throw new Exception();
                    }
                    LeftParenthesisBtn LP = GetControlAtRowColumn(r, (int)ControlCols.LEFT_PAREN) as LeftParenthesisBtn;
                    LP.Text = pr.LeftParenText;

                    if (pr.PropertyName == String.Empty)
                    {
                        throw new Exception();
                    }
                    PropertyComboBox PC = GetControlAtRowColumn(r, (int)ControlCols.PROPERTY) as PropertyComboBox;
                    // Setting SelectedValue by property name fires the property handler, which
                    // builds the value control that this row fills below. If the current filter
                    // lacks the name, the selection stays null.
                    PC.SelectedValue = pr.PropertyName;

                    if (PC.SelectedValue == null)
                    {
                        // There is a problem because the propert we want is not in this list, try to switch
                        // to the "all" properties collection list before trying to fix any missing properties.
                        //
                        if (m_CurrentKindsList.ContainsKey("system") == false)
                        {
                            // First fallback, used when the list is not already on all system
                            // properties: the same swap the switch item makes, followed by a
                            // second attempt.
                            m_CurrentKindsList.Remove("allmessage");
                            m_CurrentKindsList.Add("defmessage", 1);
                            m_CurrentKindsList.Add("system", 1);
                            PC.SelectedIndex = -1;
                            PC.Refresh();
                            PC.SelectedValue = pr.PropertyName;
                        }

                        // Very unlikely this can be recreated, this may not be possible with a search
                        // link file created by theat computer
                        if (PC.SelectedValue == null)
                        {
                            // Last fallback: smart selection is turned off for the session and the
                            // combo is refreshed for one more attempt. ClearSearchNoPrompts reads
                            // the setting back later.
                            m_SmartPropertySelection = false;
                            PC.SelectedIndex = -1;
                            PC.Refresh();
                            PC.SelectedValue = pr.PropertyName;
                        }
                    }

                    if (pr.Operator == String.Empty)
                    {
                        throw new Exception();
                    }

                    OperatorComboBox OP = GetControlAtRowColumn(r, (int)ControlCols.OPERATOR) as OperatorComboBox;

                    // The operator is matched by the display text that m_AQSSearch.GetOperatorText
                    // gives for the parsed operator. With no match the index stays at 0, as the
                    // property handler set it.
                    for (int o = 0; o < OP.Items.Count; o++)
                    {
                        if (m_AQSSearch.GetOperatorText(pr.Operator) == OP.Items[o].ToString())
                        {
                            OP.SelectedIndex = o;
                            break;
                        }
                    }

                    if (pr.ValueText == String.Empty)
                    {
                        throw new Exception();
                    }

                    System.Windows.UIElement Ctrl = GetControlAtRowColumn(r, (int)ControlCols.VALUE);

                    // The value goes into whichever control the property's display type produced.
                    if (Ctrl.GetType().Name == "ValueComboBox")
                    {
                        // Enumerated values are turned back into display text by
                        // m_FPC.FlipEnumeratedToText and matched against the items without regard
                        // to case.
                        String s = m_FPC.FlipEnumeratedToText((Ctrl as ValueComboBox).PropertyName, pr.ValueText);

                        for (int v = 0; v < ((ValueComboBox)Ctrl).Items.Count; v++)
                        {
                            if (((ValueComboBox)Ctrl).Items[v] != null)
                            {
                                if (s.ToUpper() == ((ValueComboBox)Ctrl).Items[v].ToString().ToUpper())
                                {
                                    ((ValueComboBox)Ctrl).SelectedIndex = v;
                                    break;
                                }
                            }
                        }
                    }

                    else if (Ctrl.GetType().Name == "ValueTrueFalse")
                    {
                        (Ctrl as ValueTrueFalse).CheckedRadioButtonText = pr.ValueText;
                    }
                    else if ((Ctrl.GetType().Name == "ValueAnyCharacterTextBox") || 
                             (Ctrl.GetType().Name == "ValueNumericCharacterTextBox"))
                    {
                        ((TextBox)Ctrl).Text = pr.ValueText;
                    }
                    else if (Ctrl.GetType().Name == "ValueDateOrRangeSelect")
                    {
                        (Ctrl as ValueDateOrRangeSelect).Text = pr.ValueText;
                    }
                    else if (Ctrl.GetType().Name == "ValueFolderSelect")
                    {
                        (Ctrl as ValueFolderSelect).Text = pr.ValueText;
                    }
                    else if (Ctrl.GetType().Name == "ValueFileTypeSelect")
                    {
                        (Ctrl as ValueFileTypeSelect).Text = pr.ValueText;
                        // A file type is verified at once, so its kind is recorded and counted
                        // just as a lost-focus check would do.
                        VerifyFileType(Ctrl as ValueFileTypeSelect);
                    }

                    if (pr.LeftParenText == String.Empty)
                    {
                        throw new Exception();
                    }

                    RightParenthesisBtn RP = GetControlAtRowColumn(r, (int)ControlCols.RIGHT_PAREN) as RightParenthesisBtn;
                    RP.Text = pr.RightParenText;

                    if (pr.LeftParenText == String.Empty)
                    {
                        throw new Exception();
                    }

                    LogicalComboBox LC = GetControlAtRowColumn(r, (int)ControlCols.CONJUNCTION) as LogicalComboBox;

                    // Conjunctions are compared in upper case. AND or OR on the last row adds the
                    // next row, and "." ends the grid.
                    for (int c = 0; c < LC.Items.Count; c++)
                    {
                        if (pr.Conjunction == LC.Items[c].ToString().ToUpper())
                        {
                            LC.SelectedIndex = c;
                            break;
                        }
                    }

                    r++;
                }

                // Once every row is set, the combos are refreshed for the final kinds list, and
                // each selection that still fits is kept.
                RefreshPropertyCmbs();

                // Search words come from the first parsed row, and the scope from the last with
                // its first four characters dropped.
                m_AQSSearch.SearchWords = ((AQS_Parser.Parsed_Row)parser.Items[0]).SearchWords;
                m_SearchWords.Text = m_AQSSearch.SearchWords;

                m_AQSSearch.Location = ((AQS_Parser.Parsed_Row)parser.Items[i - 1]).Location.Substring(4);
                // A scope that names no .SystemIndex is taken as a folder and set up as a disk
                // search. An index scope is cleared to empty, so BuildSearchText writes the local
                // host's index instead of the saved one.
                if (m_AQSSearch.Location.IndexOf(".SystemIndex") == -1)
                {
                    m_SearchInIndexBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInIndexOffButton"];
                    m_SearchInDisksBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInDisksOnButton"];
                    m_SearchBtn.IsEnabled = false;
                    SetButtonBehaviors(0, -1);
                }
                else
                {
                    m_SearchInIndexBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInIndexOnButton"];
                    m_SearchInDisksBtn.Template = (ControlTemplate)this.Resources["tmpltSearchInDisksOffButton"];
                    m_AQSSearch.Location = String.Empty;
                    m_SearchBtn.IsEnabled = true;
                    Properties.Settings userSettings = new Properties.Settings();
                    SetButtonBehaviors(userSettings.s_DefaultSendSearchTo);
                }

                BuildSearchText();
                // The rebuilt text is recorded as saved, so ClearSearch does not offer to save a
                // load that has not changed. The height nudge makes WPF lay the window out again.
                m_LastSavedText = m_AQSSearchTextBlock.Text;
                this.Height += 1;
                this.Height -= 1;
                m_SearchWords.Focus();
                return true;
            }
            catch (Exception e)
            {
                // So we can return to the original
                ClearSearchNoPrompts();
                (Application.Current as App).CreateExceptionReport(e, "An Error occurred parsing AQS Text !");
                return false;
            }
        }

        private bool OpenReadFile(string Filename)
        {
            string text = string.Empty;

            try
            {
                // Lines are joined with no separator, so a query split over several lines is read
                // as one. Example: the lines "a" and "b" give "ab". Only a missing file is caught
                // here.
                using (StreamReader sr = File.OpenText(Filename))
                {
                    while (sr.EndOfStream == false)
                    {
                        text += sr.ReadLine();
                    }
                    sr.Close();
                }
            }
            catch (System.IO.FileNotFoundException e)
            {
                (Application.Current as App).CreateExceptionReport(e, "Search File not found - " + Filename + " !");
                return false;
            }

            if (String.IsNullOrEmpty(text) == false)
            {
                PropertyComboBox PCmb = GetControlAtRowColumn(1, (int)ControlCols.PROPERTY) as PropertyComboBox;
                // The property combos must hold the loaded properties before parsing. If row 1's
                // combo is unfilled or the kind thread is still running, the loop spins until that
                // thread ends, and then all the combos are refreshed.
                if ((PCmb.Items.Count <= 1) || (m_ProcessShellKindStringsThread.IsAlive == true))
                {
                    // Need to complete all other jobs before we Refresh this control like the m_LoadShellTypesThread & LoadFilePropertiesThread
                    while (m_ProcessShellKindStringsThread.IsAlive == true)
                    {
                    }

                    RefreshPropertyCmbs();
                }

                return ParseAndLoadAQSQuery(text);
            }

            // An empty file loads nothing and returns false.
            return false;
        }

        private void OpenSearchFile(bool Run)
        {
            //
            // Clear the current Search as we do not have a prompt to ask for
            // a Cancel on this operation like we do in the StartUp Event handler.
            //
            if (ClearSearch() == false)
            {
                return;
            }

            // The open dialog lists only .Aqs-gs files, the one format ParseAndLoadAQSQuery reads,
            // and starts in the last folder opened.
            Properties.Settings userSettings = new Properties.Settings();
            OpenFileDialog myOpenFileDialog = new OpenFileDialog();

            myOpenFileDialog.CheckFileExists = true;
            myOpenFileDialog.Filter = "Advanced Query Syntax Text|*.Aqs-gs";
            myOpenFileDialog.InitialDirectory = userSettings.s_LastOpenDir;
            if ((bool)myOpenFileDialog.ShowDialog())
            {
                //
                // Read the file and call the parsing routine.
                //
                if (OpenReadFile(myOpenFileDialog.FileName) == true)
                {
                    // On a successful load the folder and base name are kept, and m_LastFile
                    // becomes the suggested name in Save.
                    userSettings.s_LastOpenDir = Path.GetFullPath(Path.GetDirectoryName(myOpenFileDialog.FileName));
                    userSettings.Save();

                    m_LastFile = Path.GetFileNameWithoutExtension(myOpenFileDialog.FileName);

                    m_RecentFilesCollection.Add (new Recent_File(myOpenFileDialog.FileName, -1));

                    // Run sends the loaded query through whichever button is the default.
                    if (Run == true)
                    {
                        if (m_SearchBtn.IsDefault == true)
                        {
                            SubmitSearch();
                        }
                        else
                        {
                            SubmitSearchToExplorerButton();
                        }
                    }
                }
            }
        }

        //
        // Open a Previously saved file in one of the accepted Search Assist Formats.
        //
        private void OnOpenSearchBtnClick(object sender, RoutedEventArgs e)
        {
            OpenSearchFile(false);
        }

        private bool PromptToSaveFile()
        {
            Properties.Settings userSettings = new Properties.Settings();
            // Returns true only when prompting is on and the user answers Yes.
            if (userSettings.s_PromptOnSave == true)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show("Your Search has not been saved. Save Now ?", "Save Search ?", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    return true;
                }
            }
            return false;
        }
        private bool Save()
        {
            Properties.Settings userSettings = new Properties.Settings();
            Microsoft.Win32.SaveFileDialog mySaveFileDialog = new Microsoft.Win32.SaveFileDialog();

            mySaveFileDialog.OverwritePrompt = true;
            mySaveFileDialog.AddExtension = true;
            mySaveFileDialog.DefaultExt = ".Aqs";
            mySaveFileDialog.Filter = "Advanced Query Syntax Text|*.Aqs-gs|MS-Search Protocol Text|*.Txt|Structured Query Language Text|*.Sql";
            mySaveFileDialog.InitialDirectory = userSettings.s_LastSaveDir;
            mySaveFileDialog.FileName = m_LastFile ;

            if ((bool)mySaveFileDialog.ShowDialog())
            {
                // The chosen extension picks the format: .aqs-gs writes search words, AQS text and
                // an in-scope clause; .txt writes the MS protocol text; .sql writes SQL built from
                // the AQS text. Any other extension is refused.
                string ext = System.IO.Path.GetExtension(mySaveFileDialog.FileName).ToLower();
                string Text = String.Empty;
                string ScopeText = String.Empty;

                if (ext == ".aqs-gs")
                {
                    BuildAQSSearchText();
                    Text = m_AQSSearch.SearchWords + ' ' + m_AQSSearch.AQSText;

                    if (String.IsNullOrEmpty(m_AQSSearch.Location) == false)
                    {
                        ScopeText = m_AQSSearch.Location ;
                    }
                    else 
                    {
                        ScopeText = Dns.GetHostName() + ".SystemIndex" ;
                    }

                    // A scope that contains a space or any of ()<>=~!$ is wrapped in double
                    // quotes. Example: the folder C:\My Docs is written as in "C:\My Docs".
                    if (ScopeText.IndexOfAny(" ()<>=~!$".ToCharArray()) > -1)
                    {
                        ScopeText = "\"" + ScopeText + "\"";
                    }

                    Text += " in " + ScopeText ;
                }
                else if (ext == ".txt")
                {
                    BuildMSSearchText();
                    Text = m_AQSSearch.GetMSSearchProtocolText();
                }
                else if (ext == ".sql")
                {
                    BuildAQSSearchText();
                    m_AQSSearch.BuildSqlText(m_AQSSearch.SearchWords + ' ' + m_AQSSearch.AQSText);
                    Text = m_AQSSearch.SQLText;
                }
                else
                {
                    MessageBox.Show("Invalid File Name - Please Save As one of (.Aqs-gs, .Txt, .Sql)", "File Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                // CreateText replaces an existing file, and the whole query goes on one line,
                // which matches how OpenReadFile joins lines.
                using (StreamWriter sw = System.IO.File.CreateText(mySaveFileDialog.FileName))
                {
                    sw.WriteLine(Text);
                    sw.Close();
                }

                // The displayed text is recorded for ClearSearch's unsaved-work check, and the
                // folder is kept for the next save dialog.
                m_LastSavedText = m_AQSSearchTextBlock.Text;

                userSettings.s_LastSaveDir = Path.GetDirectoryName(mySaveFileDialog.FileName);
                userSettings.Save();
                return true;
            }
            return false;
        }

        private void OnSaveSearchBtnClick(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown(0);
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing first offers to save unsaved work and clears without a confirmation prompt;
            // a false result from ClearSearch cancels the close. The placement is then written
            // under the key Main, which OnLoaded reads.
            if (ClearSearch(true, false) == false)
            {
                e.Cancel = true;
                return;
            }

            WindowInteropHelper helper = new WindowInteropHelper(this);
            WinPlacement WinPlace = new WinPlacement(helper.Handle, "Main");
            WinPlace.WriteWindowPlacement();
        }

        private void OnOpenAndRunClick(object sender, RoutedEventArgs e)
        {
            OpenSearchFile(true);
        }

        private void OnClickRecentFile(object sender, RoutedEventArgs e)
        {
            // Each recent-file menu item's Tag holds its index in m_RecentFilesCollection.
            System.Windows.Controls.MenuItem SourceMenuItem = e.Source as MenuItem;
            int Index = Convert.ToInt32(SourceMenuItem.Tag.ToString());

            OpenReadFile(m_RecentFilesCollection[Index].RecentFileFullPath);

            Properties.Settings userSettings = new Properties.Settings();
            userSettings.s_LastOpenDir =Path.GetDirectoryName(m_RecentFilesCollection[Index].RecentFileFullPath);
            userSettings.Save();

            m_LastFile = Path.GetFileNameWithoutExtension(m_RecentFilesCollection[Index].RecentFileFullPath);

            // The opened file is added to the collection once more, as the other open paths do.
            m_RecentFilesCollection.Add(new Recent_File(m_RecentFilesCollection[Index].RecentFileFullPath, -1));
        }

        private void m_RecentFilesCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The view is refreshed on each collection change, so the bound menu shows the current
            // list.
            m_RecentFilesCollectionView.View.Refresh();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }
        
        #endregion
  
    } // Class MainWindow : Window

} // namespace SearchAssist
