/*
 * Holds MainWindow's shared state and the nested control classes that make up one row of the
 * search grid. Three loader classes run as background threads: two fill m_FPC and m_SFT (with
 * m_ShellTypesList) in parallel, and the third waits for both before feeding shell kind strings
 * into m_FPC. Each grid row holds, in ControlCols order, a left parenthesis button, a property
 * combo filtered against m_CurrentKindsList, an operator combo, a value control chosen by the
 * property's display type, a right parenthesis button, a conjunction combo, and optional delete
 * and insert buttons. Every control stores its own row and column and derives its tab index from
 * them, and several of them rebuild the displayed query through BuildSearchText when their content
 * changes.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Reflection;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using MSWFilePropertiesLib;
using SylaTix;

namespace SearchAssist
{
    public partial class MainWindow : Window
    {
        #region Class Variables

        /// <summary>
        /// The grid's column numbers, as ResetControl lists them.
        /// </summary>
        public enum ControlCols
        {
            /// <summary>
            /// These values serve as Grid column indexes, as the col argument stored in each
            /// control, and as the index into the eight-wide snapshot in
            /// ResetSearchGridAfterKindChange, so they must stay 0 to 7 in this order.
            /// </summary>
            LEFT_PAREN = 0,
            PROPERTY = 1,
            OPERATOR = 2,
            VALUE = 3,
            RIGHT_PAREN = 4,
            CONJUNCTION = 5,
            REMOVE_ROW = 6,
            ADD_ROW = 7,
        }

        // Colection objects for properties and file types
        public static File_Properties m_FPC = null;
        /// <summary>
        /// m_FPC above and m_SFT are set on loader threads. Both stay null until those threads
        /// finish, and stay null for good if their loading throws.
        /// </summary>
        public static SylaTix.Shell_FileTypesClass m_SFT = null;
        /// <summary>
        /// Holds the operator tables, the chosen Location and the built query texts. The
        /// constructor creates it before the first row, because OperatorComboBox reads it.
        /// </summary>
        public static Search m_AQSSearch = null;
        /// <summary>
        /// Source of every PropertyComboBox's view, so it must exist before AddSearchControls
        /// builds the first row.
        /// </summary>
        public static File_PropertyCollection m_CurrentPropertyList = null;
        /// <summary>
        /// Filled on the shell types thread. VerifyFileType searches it by Description to turn
        /// typed text into an extension.
        /// </summary>
        public static Shell_TypesCollection m_ShellTypesList = null;
        // Colection objects preselection (whether one added to search or not) property objects for properties and kinds (system kinds)
        private static SortedList<String, int> m_CurrentKindsList = null; // uses the file property manager collection with new kind list
        /// <summary>
        /// Created when the type is initialised. The constructor wraps it in
        /// m_RecentFilesCollectionView and hooks CollectionChanged, so each Add in the open paths
        /// reaches the Recent Files menu.
        /// </summary>
        private static Recent_Files m_RecentFilesCollection = new Recent_Files() ;

        public static BitmapSource m_DefaultTypeImage = null;

        /// <summary>
        /// Frees a GDI bitmap from GetHbitmap once CreateBitmapSourceFromHBitmap has copied it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The threads are kept so code can test IsAlive before using the loaded data.
        /// </summary>
        public static Thread m_LoadFilePropertiesThread = null;
        public static Thread m_LoadShellTypesThread = null;
        public static Thread m_ProcessShellKindStringsThread = null;

        /// <summary>
        /// The constructor reads it once before the trial dialog and again after the dialog closes,
        /// so it can change while the dialog is open.
        /// </summary>
        public static bool m_IsTrial;

        /// <summary>
        /// m_WindowHeightWithMenu less m_WindowHeightNoMenu equals m_MenuHeight: 380 - 360 = 20.
        /// </summary>
        private const int m_MenuHeight = 20;
        private const int m_WindowHeightWithMenu = 380;
        private const int m_WindowHeightNoMenu = 360;

        /// <summary>
        /// True while code sets a property combo's selection itself, so
        /// OnPropertyComboBoxSelectionChanged leaves the row alone.
        /// </summary>
        bool m_SkipPropertyComboChangeMessage = false;
        /// <summary>
        /// AddSearchControls reads this for each new row. The menu handler flips it before
        /// ToggleDeleteRowButtons runs, and OnClickOptionsButton compares the saved setting against
        /// it to decide whether the buttons must be added or removed.
        /// </summary>
        bool m_ShowDeleteRowButtons = false;
        /// <summary>
        /// Same role as m_ShowDeleteRowButtons, for the insert buttons that AddSearchControls and
        /// ToggleInsertRowButtons place between rows.
        /// </summary>
        bool m_ShowInsertRowButtons = false;
        /// <summary>
        /// Public because nested controls read it through ParentWnd. ParseAndLoadAQSQuery may set
        /// it to false for the session when a saved property cannot be found.
        /// </summary>
        public bool m_SmartPropertySelection = false;
        /// <summary>
        /// Applied in OnLoaded and again when the Options dialog changes it, because
        /// SetRenderingMode needs the window's HwndSource.
        /// </summary>
        public bool m_SoftwareRendering = false;
        /// <summary>
        /// Either m_MenuHeight or 0, set by SetMenuBehavior. The row-adding code subtracts it when
        /// deciding whether the window must grow.
        /// </summary>
        int m_MenuOffset = 0;
        /// <summary>
        /// 0 = always show the menu, 1 = never, 2 = auto-hide.
        /// </summary>
        int m_MenuBehavior = 0;

        /// <summary>
        /// When true, a kind losing its last reference in KindReset removes every row whose chosen
        /// property no longer passes the filter.
        /// </summary>
        bool m_AutoDeleteByKind = true;
        /// <summary>
        /// Only controls whether KindReset shows the information message before removing rows; the
        /// rows are removed either way.
        /// </summary>
        bool m_PromptOnAutoDelete = true;

        /// <summary>
        /// View over m_RecentFilesCollection that is bound to the Recent Files menu. It is
        /// refreshed by hand on each collection change.
        /// </summary>
        public CollectionViewSource m_RecentFilesCollectionView = null;

        /// <summary>
        /// The display text at the last save or load; ClearSearch compares against it.
        /// </summary>
        private string m_LastSavedText = String.Empty;
        /// <summary>
        /// The name without extension of the last opened file. Save offers it as the default file
        /// name.
        /// </summary>
        private string m_LastFile = String.Empty;
        /// <summary>
        /// Set from the first command-line argument in the constructor, and opened in
        /// OnContentRendered once the window has been drawn.
        /// </summary>
        private string m_FileToOpen = String.Empty;

        /// <summary>
        /// Instances whose start methods serve as the thread entry points in the constructor.
        /// </summary>
        private LoadFileProperties m_LoadFileProperties = new LoadFileProperties();
        private LoadShellTypes m_LoadShellTypes = new LoadShellTypes();
        private ProcessShellKindStrings m_ProcessShellKindStrings = new ProcessShellKindStrings();

        #endregion
        #region File Properties Loader and Kind Processor Class Bodies - LoadFileProperties(), LoadShellTypes() 

        /// <summary>
        /// Thread body that builds m_FPC. A failure is reported, and m_FPC stays null.
        /// </summary>
        public class LoadFileProperties
        {
            /// <summary>
            /// Entry point for m_LoadFilePropertiesThread. It shares m_FPC with the UI thread
            /// without locking, so readers wait on the thread's IsAlive instead.
            /// </summary>
            public void LoadFileProperties_Start()
            {
                try
                {
                    // The field is assigned only after the File_Properties constructor returns, so
                    // m_FPC stays null until the whole load has finished, and stays null if it
                    // throws.
                    m_FPC = new File_Properties();
                }
                catch (Exception e)
                {
                    (Application.Current as App).CreateExceptionReport(e, "Error loading file properties !");
                }
            }
        }

        /// <summary>
        /// Builds m_SFT and copies every shell type (name, description, icon) into
        /// m_ShellTypesList, which the constructor creates before starting this thread.
        /// </summary>
        public class LoadShellTypes
        {
            /// <summary>
            /// Entry point for m_LoadShellTypesThread. It assumes m_ShellTypesList already exists.
            /// </summary>
            public void LoadShellTypes_Start()
            {
                try
                {
                    // m_SFT becomes non-null here, before any shell type has been copied, so a
                    // non-null m_SFT does not mean the load has finished. The kind thread waits on
                    // this thread instead of testing the field.
                    m_SFT = new SylaTix.Shell_FileTypesClass();
                    // MoveFirst returning false leaves m_ShellTypesList empty without an error.
                    // Otherwise the do-while copies the current entry before each MoveNext, so the
                    // first entry is not skipped.
                    if (m_SFT.MoveFirst())
                    {
                        do
                        {
                            // Each entry becomes one Shell_TypeInfo. VerifyFileType later matches
                            // its Description and uses its Extension to position m_SFT again.
                            m_ShellTypesList.Add(new Shell_TypeInfo(m_SFT.GetName(), m_SFT.GetDesc(), m_SFT.GetIcon()));
                        }
                        while (m_SFT.MoveNext()); 
                    }
                }
                catch (Exception e)
                {
                    (Application.Current as App).CreateExceptionReport(e, "Error loading shell file types !");
                }
            }
        }

        /// <summary>
        /// Spins until both loaders finish, because it reads m_SFT and m_FPC. Code waiting on this
        /// thread is therefore waiting on all three.
        /// </summary>
        public class ProcessShellKindStrings
        {
            /// <summary>
            /// Entry point for m_ProcessShellKindStringsThread. The constructor must start both
            /// loader threads before this one, because IsAlive is false for a thread that has not
            /// started and the waits below would then pass at once.
            /// </summary>
            public void ProcessShellKindStrings_Start()
            {
                // Busy waits with empty bodies. The order of the two waits does not matter,
                // because both loaders must be finished before the try block runs.
                while (m_LoadFilePropertiesThread.IsAlive == true)
                {
                }

                while (m_LoadShellTypesThread.IsAlive == true)
                {
                }

                // If either loader threw, m_SFT or m_FPC is still null here, and the first call on
                // it throws inside this try, which the catch reports.
                try
                {
                    // kinds is reused as the loop variable, holding the current kind string from
                    // m_SFT's kind cursor.
                    String kinds = String.Empty;
                    // Each kind string goes to m_FPC until MoveToNextKind returns null or empty.
                    // An empty first kind skips the loop.
                    if (String.IsNullOrEmpty(kinds = m_SFT.MoveToFirstKind()) == false)
                    {
                         do
                         {
                             // m_FPC is changed here on a background thread.
                             // OnPropertyComboGotFocus and OpenReadFile wait for this thread to
                             // end before refreshing the property combos from it.
                             m_FPC.AddPropertiesFromShellKindString(kinds);
                         } while (!String.IsNullOrEmpty(kinds = m_SFT.MoveToNextKind()));
                    }
                }
                catch (Exception e)
                {
                    (Application.Current as App).CreateExceptionReport(e, "Error loading properties from shell !");
                }
            }
        }
        #endregion

        #region LeftParenthesisBtn UserControl as a class

        /// <summary>
        /// Button in column 0 holding one to five '(' characters. A click or the Left arrow adds
        /// one; a right click or the Right arrow removes one. The last one is never removed, so the
        /// text is never empty.
        /// </summary>
        private class LeftParenthesisBtn : Button
        {
            /// <summary>
            /// Kept equal to Grid.Row by ResetControl when rows move. SetTabIndex uses it.
            /// </summary>
            internal int row;
            internal int col;
            /// <summary>
            /// Used only for its ColumnDefinitions count in SetTabIndex, so the grid's columns must
            /// be defined before the button is created.
            /// </summary>
            internal Grid ParentGrid;
            /// <summary>
            /// Lets the button rebuild the displayed search text after each change of its
            /// parentheses.
            /// </summary>
            internal MainWindow ParentWnd;
            /// <summary>
            /// The button's content. Text and ParenFontSize read and write the single text block
            /// inside it.
            /// </summary>
            LParenPanel LPPanel = new LParenPanel();

            #region LParen Text Block Support 

            /// <summary>
            /// Starts with one bold '(' at size 18, the size AddParen and RemoveParen use for fewer
            /// than four characters.
            /// </summary>
            private class LParenTextBlock : TextBlock
            {
                //
                // The LParen TextBox line control (think CListBox line)
                //
                internal LParenTextBlock()
                  : base()
                {
                    // Double.NaN means Auto in WPF, so the block sizes to its text. The same
                    // setting recurs on the other controls in this file.
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    VerticalAlignment = VerticalAlignment.Center;
                    TextAlignment = TextAlignment.Center;
                    Margin = new Thickness(0, 0, 0, 2);

                    FontSize = 18; 
                    FontWeight = FontWeights.Bold;
                    Text = "(";
                } // Left Parenthesis Text Block Control()
            }  // class LParenTextBlock

            #endregion
            #region LParen Panel Support

            //
            // The LParen Main Docking Panel.
            //
            private class LParenPanel : StackPanel
            {
                public LParenTextBlock LPText = new LParenTextBlock();
                
                /// <summary>
                /// A horizontal panel that centres the single text block inside the button.
                /// </summary>
                internal LParenPanel()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    HorizontalAlignment = HorizontalAlignment.Center;
                    VerticalAlignment = VerticalAlignment.Center;
                    FlowDirection = FlowDirection.LeftToRight;
                    Orientation = Orientation.Horizontal;
                    Children.Add(LPText);
                }
            } // class LParenPanel	

            #endregion

            #region LeftParenthesisBtn Button Contructor

            /// <summary>
            /// r is the grid row and c the column, LEFT_PAREN. g must be the search grid, because
            /// SetTabIndex reads its column count.
            /// </summary>
            internal LeftParenthesisBtn(int r, int c, Grid g, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                ParentGrid = g;
                ParentWnd = w;

                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;

                // A Button also raises Click for Space or Enter while it has focus, so those keys
                // add a parenthesis the same way a left click does.
                Click += new RoutedEventHandler(OnLPBtnClick);
                MouseRightButtonUp += new MouseButtonEventHandler(OnLPMouseRightButtonUp);
                // KeyUp fires once per key release, so holding an arrow key changes the count by
                // only one.
                KeyUp += new System.Windows.Input.KeyEventHandler(OnLPKeyUp);
                
                //
                // Add a text block that show the open parentheses 
                //
                AddChild(LPPanel);
                // Called last, because it needs row, col and ParentGrid, which are assigned above.
                SetTabIndex();
            }


            public void SetTabIndex()
            {
                // Tab order runs row by row as (row * 8 + col) * 2 with the 8 grid columns; for
                // example row 2, column 3 gives 38. Doubling leaves the odd index free for a
                // second focusable part, as the date, folder, file type and true/false controls
                // use.
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }

            /// <summary>
            /// Capped at five characters. At five, a click changes nothing and the search text is
            /// not rebuilt.
            /// </summary>
            private void AddParen()
            {
                //
                // Based on the number of parentheses we set ParenFontSize to a value
                // that will be within range of the container
                //
                if (this.Text.Length < 5)
                {
                    // At four or more parentheses the font drops from 18 to 10 so they fit the
                    // 36-wide column. Example: "(((" plus one gives four characters at size 10.
                    Text += "(";
                    if (Text.Length >= 4)
                    {
                        ParenFontSize = 10;
                    }
                    else
                    {
                        ParenFontSize = 18;
                    }

                    // Every change rebuilds the search text.
                    ParentWnd.BuildSearchText();
                }
            }

            /// <summary>
            /// Mirror of AddParen with a floor of one. Example: "((((" drops to "(((", and the font
            /// goes back from 10 to 18.
            /// </summary>
            private void RemoveParen()
            {
                if (Text.Length > 1)
                {
                    // Drops the last character. All characters are the same, so which one goes
                    // does not matter.
                    Text = Text.Substring(0, Text.Length - 1);
                    if (Text.Length >= 4)
                    {
                        ParenFontSize = 10;
                    }
                    else
                    {
                        ParenFontSize = 18;
                    }

                    // The search text is rebuilt only when a parenthesis was really removed.
                    ParentWnd.BuildSearchText();
                }
            }

            /// <summary>
            /// The two tests are independent and every other key is ignored.
            /// </summary>
            private void OnLPKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
            {
                if (e.Key == Key.Left)
                {
                    AddParen();
                }

                if (e.Key == Key.Right)
                {
                    RemoveParen();
                }
            }

            /// <summary>
            /// A right click removes a parenthesis; a left click, through OnLPBtnClick, adds one.
            /// </summary>
            private void OnLPMouseRightButtonUp(object sender, MouseButtonEventArgs e)
            {
                RemoveParen();
            }

            private void OnLPBtnClick(object sender, RoutedEventArgs e)
            {
                AddParen();
            }

            #endregion

            #region LPText Support

            /// <summary>
            /// Setting Text directly, as ParseAndLoadAQSQuery does, bypasses the five-character
            /// cap, leaves the font size as it is and does not rebuild the search text.
            /// </summary>
            public string Text
            {
                get
                {
                    return this.LPPanel.LPText.Text;

                }
                set
                {
                    this.LPPanel.LPText.Text = value;
                }
            } // Text

            /// <summary>
            /// Wraps the text block's FontSize. AddParen and RemoveParen set it to 10 or 18 after
            /// each change.
            /// </summary>
            public double ParenFontSize
            {
                get
                {
                    return this.LPPanel.LPText.FontSize;
                }
                set
                {
                    this.LPPanel.LPText.FontSize = value;
                }
            } // ParenFontSize()
            #endregion
        } // class LeftParenthesis

        #endregion LeftParenthesis

        #region RightParenthesisBtn UserControl as a Class

        /// <summary>
        /// Same rules as LeftParenthesisBtn, with ')' in column 4. Here too the Left arrow adds and
        /// the Right arrow removes.
        /// </summary>
        private class RightParenthesisBtn : Button
        {
            internal int row;
            internal int col;
            internal Grid ParentGrid;
            internal MainWindow ParentWnd;
            /// <summary>
            /// Content of the button. Text and ParenFontSize go through its single text block.
            /// </summary>
            RParenPanel RPPanel = new RParenPanel();

            #region RParen Text Block Support 

            /// <summary>
            /// Starts with one bold ')' at size 18, the size used for fewer than four characters.
            /// </summary>
            private class RParenTextBlock : TextBlock
            {
                //
                // The RParen TextBox line control (think CListBox line)
                //
                internal RParenTextBlock()
                  : base()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    VerticalAlignment = VerticalAlignment.Center;
                    TextAlignment = TextAlignment.Center;
                    Margin = new Thickness(0, 0, 0, 2);
                    FontSize = 18;
                    FontWeight = FontWeights.Bold;
                    Text = ")";
                } // Right Parenthesis Text Block Control()
            }  // class RParenTextBlock

            #endregion

            #region RParen Panel Support

            //
            // The RParen Main Docking Panel.
            //
            private class RParenPanel : StackPanel
            {
                public RParenTextBlock RPText = new RParenTextBlock();

                internal RParenPanel()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    HorizontalAlignment = HorizontalAlignment.Center;
                    VerticalAlignment = VerticalAlignment.Center;
                    FlowDirection = FlowDirection.LeftToRight;
                    Orientation = Orientation.Horizontal;
                    Children.Add(RPText);
                }
            } // class RParenPanel	

            #endregion

            #region RightParenthesisBtn Button Contructor

            /// <summary>
            /// Same parameters as the left button, with c being RIGHT_PAREN.
            /// </summary>
            internal RightParenthesisBtn(int r, int c, Grid g, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                ParentGrid = g;
                ParentWnd = w;
                
                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;

                Click += new RoutedEventHandler(OnRPBtnClick);
                MouseRightButtonUp += new MouseButtonEventHandler(OnRPMouseRightButtonUp);
                KeyUp += new System.Windows.Input.KeyEventHandler(OnRPKeyUp);

                //
                // Add a text block that show the close parentheses 
                //
                AddChild(RPPanel);
                // Called after the fields are set, because it reads row, col and ParentGrid.
                SetTabIndex();
            }

            public void SetTabIndex()
            {
                // Same formula as the left button. Row 2, column 4 gives (2 * 8 + 4) * 2 = 40.
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }

            /// <summary>
            /// Adds one ')' up to five. At four or more characters the font drops to 10 so the run
            /// fits the column.
            /// </summary>
            private void AddParen()
            {
                if (this.Text.Length < 5)
                {
                    Text += ")";
                    if (Text.Length >= 4)
                    {
                        ParenFontSize = 10;
                    }
                    else
                    {
                        ParenFontSize = 18;
                    }

                    ParentWnd.BuildSearchText();
                }
            }

            /// <summary>
            /// Removes one ')' but never the last. Example: "))))" becomes ")))" at size 18.
            /// </summary>
            private void RemoveParen()
            {
                if (Text.Length > 1)
                {
                    Text = Text.Substring(0, Text.Length - 1);
                    if (Text.Length >= 4)
                    {
                        ParenFontSize = 10;
                    }
                    else
                    {
                        ParenFontSize = 18;
                    }

                    ParentWnd.BuildSearchText();
                }
            }

            /// <summary>
            /// As on the left button, the Left arrow adds and the Right arrow removes, once per key
            /// release.
            /// </summary>
            private void OnRPKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
            {
                if (e.Key == Key.Left)
                {
                    AddParen();
                }

                if (e.Key == Key.Right)
                {
                    RemoveParen();
                }
            }

            private void OnRPMouseRightButtonUp(object sender, MouseButtonEventArgs e)
            {
                RemoveParen();
            }

            private void OnRPBtnClick(object sender, RoutedEventArgs e)
            {
                AddParen();
            }

            #endregion

            #region RPText Support

            /// <summary>
            /// Setting Text directly, as the file loader does, skips the cap, the font change and
            /// the rebuild of the search text.
            /// </summary>
            public string Text
            {
                get
                {
                    return this.RPPanel.RPText.Text;

                }
                set
                {
                    this.RPPanel.RPText.Text = value;
                }
            } // Text

            /// <summary>
            /// Wraps the inner text block's FontSize, which the add and remove methods switch
            /// between 10 and 18.
            /// </summary>
            public double ParenFontSize
            {
                get
                {
                    return this.RPPanel.RPText.FontSize;
                }
                set
                {
                    this.RPPanel.RPText.FontSize = value;
                }
            } // ParenFontSize()
            #endregion
        } // class RightParenthesis

        #endregion RightParenthesis

        #region PropertyComboBox UserControl

        /// <summary>
        /// Each combo has its own CollectionViewSource over the shared m_CurrentPropertyList, so
        /// filtering and the sort by DisplayName are per combo. SelectedValue yields PropertyName,
        /// such as System.Kind, while the list shows DisplayName.
        /// </summary>
        public class PropertyComboBox : ComboBox
        {
            /// <summary>
            /// OnPropertyComboBoxSelectionChanged uses it to find this row's operator and value
            /// cells. KindReset saves it before the grid is rebuilt, and DeleteRow reads it again
            /// afterwards.
            /// </summary>
            internal int row;
            internal int col;
            internal Grid ParentGrid;
            /// <summary>
            /// Needed by ShouldBeIncluded to read m_SmartPropertySelection.
            /// </summary>
            internal MainWindow ParentWnd;
            /// <summary>
            /// Public so Refresh and callers can reach the view. Its Source is the shared list, but
            /// the sort and the filter belong to this combo alone.
            /// </summary>
            public CollectionViewSource PCBViewSource;
            
            #region PropertyComboBox Control Contructor

            /// <summary>
            /// m_CurrentPropertyList must exist before this constructor runs, because it becomes
            /// the view's source here.
            /// </summary>
            internal PropertyComboBox(int r, int c, Grid g, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                ParentGrid = g;
                ParentWnd = w;

                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;

                SetTabIndex();

                //
                // Bind the ItemsSource to the collection of properties for this usercontrol 
                //
                PCBViewSource = new CollectionViewSource();
                PCBViewSource.Source = MainWindow.m_CurrentPropertyList;
                 
                PCBViewSource.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                // The filter is attached before View is read for ItemsSource, so the first view
                // the combo shows is already filtered.
                PCBViewSource.Filter += new FilterEventHandler(OnFile_PropertyInfoCollectionView_Filter);

                ItemsSource = PCBViewSource.View;
                DisplayMemberPath = "DisplayName";
                SelectedValuePath = "PropertyName";
            }

            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }

            /// <summary>
            /// Event called when the CollectioNView is filtering, build a filtier expression.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OnFile_PropertyInfoCollectionView_Filter(object sender, FilterEventArgs e)
            {
                // Every item of m_CurrentPropertyList is expected to be a File_PropertyInfo,
                // because ShouldBeIncluded reads its members directly.
                File_PropertyInfo f = e.Item as File_PropertyInfo;
                e.Accepted = ShouldBeIncluded(f);
            }

            /// <summary>
            /// RefreshPropertyCmbs and KindReset also call this to decide whether a selection saved
            /// before Refresh may be put back.
            /// </summary>
            public bool ShouldBeIncluded(File_PropertyInfo f)
            {
                // With smart selection off, every property is shown except the two switch entries.
                // With it on, a property is shown when any of its forKinds is a key of
                // m_CurrentKindsList.
                if (ParentWnd.m_SmartPropertySelection == false)
                {
                    if ((f.DisplayName == "[All System Properties]") ||
                        (f.DisplayName == "[Default System Properties]"))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                // Example with smart selection on and the start-up keys "default" and
                // "allmessage": the "[All System Properties]" entry (forKinds "allmessage") shows,
                // while "[Default System Properties]" (forKinds "defmessage") stays hidden. A
                // property with an empty forKinds never shows in this mode.
                bool Show = false;
                foreach (String s in f.forKinds)
                {
                    if (m_CurrentKindsList.ContainsKey(s) == true)
                    {
                        Show = true;
                        break; // this property will be accepted into the filtered list of properties
                    }
                }
                return Show;
            }

            public void Refresh()
            {
                // Runs the filter again against the current kinds; callers save and restore the
                // selection around this.
                PCBViewSource.View.Refresh();
            }
            #endregion

        } // class PropertyComboBox

        #endregion PropertyComboBox

        #region OperatorComboBox UserControl as a class

        /// <summary>
        /// Has no window reference, so it never rebuilds the text itself. AddSearchControls wires
        /// its LostFocus to OnGridControlLostFocus, which does.
        /// </summary>
        private class OperatorComboBox : ComboBox
        {
            internal int row;
            internal int col;
            internal Grid ParentGrid;

            #region OperatorComboBox Control Contructor

            /// <summary>
            /// r and c place it at OPERATOR. g supplies the column count for the tab order.
            /// </summary>
            internal OperatorComboBox(int r, int c, Grid g)
                : base()
            {
                row = r;
                col = c;
                ParentGrid = g;

                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;
                SetTabIndex();
                FontWeight = FontWeights.ExtraBold;
                // Items are added in m_OperatorsText order, and the query builders rely on it by
                // reading m_Operators at the same index. m_AQSSearch must be set before the first
                // row is made.
                for (int i = 0; i < m_AQSSearch.m_OperatorsText.Length; i++)
                {
                    // AddText adds each string as a plain item, so Items holds the m_OperatorsText
                    // strings that ParseAndLoadAQSQuery compares through ToString.
                    this.AddText(m_AQSSearch.m_OperatorsText[i]);
                }
            }
            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }

            #endregion

        } // class OperatorComboBox

        #endregion OperatorComboBox

        #region ValueComboBox UserControl as a class

        /// <summary>
        /// Serves both as the empty placeholder value of a new row and as the value list for
        /// enumerated properties. The main window wires its SelectionChanged to
        /// OnValueComboBoxSelectionChanged.
        /// </summary>
        private class ValueComboBox : ComboBox
        {
            public int row;
            public int col;
            Grid ParentGrid;
            public String PropertyName = String.Empty;
            #region ValueComboBox Control Contructor

            /// <summary>
            /// Takes no window reference, so the rebuild on selection comes from the handler the
            /// main window attaches.
            /// </summary>
            public ValueComboBox(int r, int c, Grid g, String n)
                : base()
            {
                row = r;
                col = c;
                // PropertyName is passed to FormatTextForAQS and FlipEnumeratedToText; the
                // placeholder each new row starts with uses "none".
                PropertyName = n;
                ParentGrid = g;

                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;
                SetTabIndex();
            }
            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }

            #endregion

        } // class ValueComboBox

        #endregion ValueComboBox

        #region ValueAnyCharacterTextBox UserControl as a class

        /// <summary>
        /// Free text value for string properties. The text builders turn a blank or whitespace-only
        /// box into "[]" instead of leaving the value out.
        /// </summary>
        private class ValueAnyCharacterTextBox : TextBox
        {
            public int row;
            public int col;
            Grid ParentGrid;
            MainWindow ParentWnd;
            /// <summary>
            /// Passed with the text to m_FPC.FormatTextForAQS in the AQS and Explorer builders.
            /// </summary>
            public String PropertyName = String.Empty;

            #region ValueAnyCharacterTextBox Control Contructor

            /// <summary>
            /// w is kept so every edit can rebuild the displayed query.
            /// </summary>
            public ValueAnyCharacterTextBox(int r, int c, Grid g, String n, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                PropertyName = n;
                ParentGrid = g;
                ParentWnd = w;

                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;
                // Every change of the text rebuilds the displayed search text.
                TextChanged += new TextChangedEventHandler(OnTextChanged);
                SetTabIndex();
            }
            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }

            void OnTextChanged(object sender, RoutedEventArgs e)
            {
                ParentWnd.BuildSearchText();
            }

            #endregion

        } // class ValueAnyCharacterTextBox

        #endregion ValueAnyCharacterTextBox

        #region ValueNumericCharacterTextBox UserControl as a class

        /// <summary>
        /// Value box for PDDT_NUMBER properties. Apart from its type name, which the value column
        /// code tests, it behaves like ValueAnyCharacterTextBox.
        /// </summary>
        private class ValueNumericCharacterTextBox : TextBox
        {
            public int row;
            public int col;
            Grid ParentGrid;
            MainWindow ParentWnd;
            public String PropertyName = String.Empty;

            #region ValueNumericCharacterTextBox Control Contructor

            /// <summary>
            /// Same parameters as ValueAnyCharacterTextBox. PropertyName later goes to
            /// FormatTextForAQS.
            /// </summary>
            public ValueNumericCharacterTextBox(int r, int c, Grid g, String n, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                PropertyName = n;
                ParentGrid = g;
                ParentWnd = w;

                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;
                TextChanged += new TextChangedEventHandler(OnTextChanged);
                KeyDown += new KeyEventHandler(OnKeyDown);
                SetTabIndex();
            }
            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }
            void OnTextChanged(object sender, RoutedEventArgs e)
            {
                ParentWnd.BuildSearchText();
            }
            void OnKeyDown(object sender, KeyEventArgs e)
            {
            }
            #endregion

        } // class ValueNumericCharacterTextBox

        #endregion ValueNumericCharacterTextBox

        #region ValueDateOrRangeSelect UserControl as a class

        /// <summary>
        /// Holds either a picked date or one of the seven range labels from its Range menu. A range
        /// label is kept in the date text box's Watermark property, which is not public, so it is
        /// read and set through reflection.
        /// </summary>
        private class ValueDateOrRangeSelect : Border
        {
            /// <summary>
            /// ResetControl updates row, then calls SetTabIndex to renumber both inner controls.
            /// </summary>
            public int row;
            public int col;
            Grid ParentGrid;
            MainWindow ParentWnd;
            /// <summary>
            /// The inner grid holding the date picker and the Range button. Text, IsValidRange and
            /// SetTabIndex all reach into it.
            /// </summary>
            DateRangePanel m_DateRangePanel ;
            public String PropertyName = String.Empty;

            #region ValueDateOrRangeSelect Control Contructor

            /// <summary>
            /// The panel receives this control so its picker and menu can reach ParentWnd.
            /// SetTabIndex runs only after Child is set, because it reads the panel's controls.
            /// </summary>
            public ValueDateOrRangeSelect(int r, int c, Grid g, String n, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                PropertyName = n;
                ParentGrid = g;
                ParentWnd = w;
                m_DateRangePanel = new DateRangePanel(this);
                Child = m_DateRangePanel;
                SetTabIndex();
            }

            public bool IsValidRange(String txt)
            {
                // A text is a range only on an exact, case-sensitive header match: "Last Week"
                // passes, "last week" does not.
                bool Valid = false;
                // Iterates the seven MenuItems that RangeMenu adds, comparing each Header's text.
                foreach (MenuItem mi in (m_DateRangePanel.m_RangeButton.m_RangeMenuControl.Items))
                {
                    if (mi.Header.ToString() == txt)
                    {
                        Valid = true;
                        break;
                    }
                }

                return Valid;
            }

            public void SetTabIndex()
            {
                // The date picker gets the even tab index and the Range button the next one.
                m_DateRangePanel.m_DatePickerControl.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2 ; 
                m_DateRangePanel.m_RangeButton.TabIndex = m_DateRangePanel.m_DatePickerControl.TabIndex + 1 ;
            }

            public String Text
            {
                get
                {
                    // s starts empty, so when the template text box or its Watermark property
                    // cannot be found, the getter returns an empty string.
                    String s = string.Empty;
                    // A picked date wins over any range label.
                    if (m_DateRangePanel.m_DatePickerControl.SelectedDate.HasValue == true)
                    {
                        // DatePicker.Text is the selected date formatted by SelectedDateFormat,
                        // which is Short unless changed.
                        return m_DateRangePanel.m_DatePickerControl.Text;
                    }
                    else
                    {
                        DatePickerTextBox DTB = m_DateRangePanel.m_DatePickerControl.GetDatePickerTextBox();
                        if (DTB != null)
                        {
                            // is there a "Watermark" property to query for ?
                            PropertyInfo WatermarkInfo = DTB.GetType().GetProperty("Watermark", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                            if (WatermarkInfo != null)
                            {
                                // The cast is to string because this class only ever stores range
                                // labels, which are strings, in the watermark.
                                s = (string)WatermarkInfo.GetValue(DTB, null);
                            }
                        }
                        // The watermark shown with nothing chosen reads "Select a date", which
                        // counts as no value.
                        if (s == "Select a date")
                        {
                            return String.Empty;
                        }
                    }

                    return s;
                }
                set
                {
                    // Text that is not a range label is handed to the date picker to parse.
                    if (IsValidRange(value) == false)
                    {
                        m_DateRangePanel.m_DatePickerControl.Text = value;
                    }
                    else
                    {
                        DatePickerTextBox DTB = m_DateRangePanel.m_DatePickerControl.GetDatePickerTextBox();
                        if (DTB != null)
                        {
                            // is there a "Watermark" property to set ?
                            PropertyInfo WatermarkInfo = DTB.GetType().GetProperty("Watermark", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                            if (WatermarkInfo != null)
                            {
                                WatermarkInfo.SetValue(DTB, value, null);
                            }
                        }
                        else
                        {
                            // When the template text box is not there yet, the label is kept in
                            // m_NeedToDisplayValue.
                            m_DateRangePanel.m_DatePickerControl.m_NeedToDisplayValue = value;
                        }
                    }
                }
            } // Text

            /// <summary>
            /// The seven headers are the exact strings that IsValidRange matches and that the click
            /// handlers pass to Text. A handler's label must equal its header, or the setter treats
            /// it as a date.
            /// </summary>
            private class RangeMenu : ContextMenu
            {
                ValueDateOrRangeSelect ParentCtrl;

                MenuItem m_LongTimeAgo = new MenuItem();
                MenuItem m_ThisYear = new MenuItem();
                MenuItem m_ThisMonth = new MenuItem();
                MenuItem m_ThisWeek = new MenuItem();
                MenuItem m_LastWeek = new MenuItem();
                MenuItem m_Yesterday = new MenuItem();
                MenuItem m_Today = new MenuItem();

                /// <summary>
                /// c is the owning control. Each handler writes its label through c.Text and
                /// rebuilds the text through c.ParentWnd.
                /// </summary>
                internal RangeMenu(ValueDateOrRangeSelect c)
                    : base()
                {
                    //
                    // Save our parent control
                    //
                    ParentCtrl = c;

                    //
                    // Add the Menu Items & Click Events.
                    //
                    HasDropShadow = true;

                    m_LongTimeAgo.Header = "A long time ago"; 
                    m_LongTimeAgo.IsCheckable = false;
                    m_LongTimeAgo.Click += new RoutedEventHandler(OnLongTimeAgoClick);

                    m_ThisYear.Header = "Earlier this Year";
                    m_ThisYear.IsCheckable = false ;
                    m_ThisYear.Click += new RoutedEventHandler(OnThisYearClick);

                    m_ThisMonth.Header = "Earlier this Month"; 
                    m_ThisMonth.IsCheckable = false;
                    m_ThisMonth.Click += new RoutedEventHandler(OnThisMonthClick);
                    m_ThisWeek.Header = "Earlier this Week"; 
                    m_ThisWeek.IsCheckable = false;
                    m_ThisWeek.Click += new RoutedEventHandler(OnThisWeekClick);

                    m_LastWeek.Header = "Last Week"; 
                    m_LastWeek.IsCheckable = false;
                    m_LastWeek.Click += new RoutedEventHandler(OnLastWeekClick);

                    m_Yesterday.Header = "Yesterday"; 
                    m_Yesterday.IsCheckable = false ;
                    m_Yesterday.Click += new RoutedEventHandler(OnYesterdayClick);

                    m_Today.Header = "Today"; 
                    m_Today.IsCheckable = false ;
                    m_Today.Click += new RoutedEventHandler(OnTodayClick);

                    // Items are shown in the order added, from the oldest range to Today.
                    Items.Add(m_LongTimeAgo);
                    Items.Add(m_ThisYear);
                    Items.Add(m_ThisMonth);
                    Items.Add(m_ThisWeek);
                    Items.Add(m_LastWeek);
                    Items.Add(m_Yesterday);
                    Items.Add(m_Today);
               }

               private void OnTodayClick(object sender, RoutedEventArgs e)
               {
                    // SelectedDate is cleared first so the Text getter falls through to the
                    // watermark, where the label is stored.
                    ParentCtrl.m_DateRangePanel.m_DatePickerControl.SelectedDate = null;
                    ParentCtrl.Text = "Today";
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
                /// <summary>
                /// Follows OnTodayClick with its own label, clearing the date first so the getter
                /// returns the label.
                /// </summary>
                private void OnYesterdayClick(object sender, RoutedEventArgs e)
                {
                    ParentCtrl.m_DateRangePanel.m_DatePickerControl.SelectedDate = null;
                    ParentCtrl.Text = "Yesterday";
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
                private void OnLastWeekClick(object sender, RoutedEventArgs e)
                {
                    ParentCtrl.m_DateRangePanel.m_DatePickerControl.SelectedDate = null;
                    ParentCtrl.Text = "Last Week";
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
                private void OnThisWeekClick(object sender, RoutedEventArgs e)
                {
                    ParentCtrl.m_DateRangePanel.m_DatePickerControl.SelectedDate = null;
                    ParentCtrl.Text = "Earlier this Week";
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
                private void OnThisMonthClick(object sender, RoutedEventArgs e)
                {
                    ParentCtrl.m_DateRangePanel.m_DatePickerControl.SelectedDate = null;
                    ParentCtrl.Text = "Earlier this Month";
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
                private void OnThisYearClick(object sender, RoutedEventArgs e)
                {
                    ParentCtrl.m_DateRangePanel.m_DatePickerControl.SelectedDate = null;
                    ParentCtrl.Text = "Earlier this Year";
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
                private void OnLongTimeAgoClick(object sender, RoutedEventArgs e)
                {
                    ParentCtrl.m_DateRangePanel.m_DatePickerControl.SelectedDate = null;
                    ParentCtrl.Text = "A long time ago";
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
            }

            private class RangeButton : Button
            {
                ValueDateOrRangeSelect ParentCtrl;
                /// <summary>
                /// Public because IsValidRange walks its Items to recognise range labels.
                /// </summary>
                public RangeMenu m_RangeMenuControl ;
                TextBlock BtnTxt;

                internal RangeButton(ValueDateOrRangeSelect c)
                    : base()
                {
                    ParentCtrl = c;

                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    // The button's content is a plain text block reading "Range".
                    BtnTxt = new TextBlock();
                    BtnTxt.Text = "Range";
                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    AddChild(BtnTxt);
                    Click += new RoutedEventHandler(OnRangeButtonClick);
                    m_RangeMenuControl = new ValueDateOrRangeSelect.RangeMenu(c);
                    // Assigning the menu as ContextMenu lets a right click open it too, besides
                    // the left click handled below.
                    ContextMenu = m_RangeMenuControl;
                }

                private void OnRangeButtonClick(object sender, RoutedEventArgs e)
                {
                    // A left click opens the same context menu a right click would, placed at the
                    // button.
                    ContextMenu.PlacementTarget = this;
                    ContextMenu.IsOpen = true;
                }
            }

            private class ValueDatePicker : DatePicker
            {
                /// <summary>
                /// Holds a range label when the setter ran before the template text box existed.
                /// </summary>
                public string m_NeedToDisplayValue = String.Empty;
                ValueDateOrRangeSelect ParentCtrl;

                /// <summary>
                /// c is kept so the key and calendar handlers can reach the main window.
                /// </summary>
                internal ValueDatePicker(ValueDateOrRangeSelect c)
                    : base()
                {
                    ParentCtrl = c;

                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    FlowDirection = FlowDirection.LeftToRight;
                    KeyUp += new KeyEventHandler(OnKeyUp) ;
                    CalendarClosed += new RoutedEventHandler(OnCalenderClosed);
                }

                public DatePickerTextBox GetDatePickerTextBox()
                {
                    DatePickerTextBox DTB = null;

                    // PART_TextBox is the DatePicker template's text box. The template is applied
                    // on demand, and the result is null if the part is still missing.
                    DTB = GetTemplateChild("PART_TextBox") as DatePickerTextBox;
                    // ApplyTemplate returns true only when it builds the visual tree just now. If
                    // the template was already applied and the part is still missing, DTB stays
                    // null.
                    if ((DTB == null) && (ApplyTemplate()))
                    {
                        DTB = GetTemplateChild("PART_TextBox") as DatePickerTextBox;
                    }

                    return DTB;
                }

                private void OnKeyUp(object sender, RoutedEventArgs e)
                {
                    // Key releases and closing the calendar both rebuild the search text.
                    ParentCtrl.ParentWnd.BuildSearchText();
                }

                /// <summary>
                /// Picking a date in the calendar changes SelectedDate. The text is rebuilt when
                /// the calendar closes, not on each selection.
                /// </summary>
                private void OnCalenderClosed(object sender, RoutedEventArgs e)
                {
                    ParentCtrl.ParentWnd.BuildSearchText();
                }
            } 

            private class DateRangePanel : Grid
            {
                ValueDateOrRangeSelect ParentCtrl;
                public ValueDatePicker m_DatePickerControl ;
                public RangeButton m_RangeButton ;
                ColumnDefinition Col0;
                ColumnDefinition Col1;
            
                /// <summary>
                /// c is handed down so the picker and the button share the same owner.
                /// </summary>
                internal DateRangePanel(ValueDateOrRangeSelect c)
                    : base()
                {
                    ParentCtrl = c;
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    Col0 = new ColumnDefinition();
                    // The date picker takes 8 of the 10 width shares and the Range button 2.
                    Col0.Width = new GridLength(8, GridUnitType.Star);
                    ColumnDefinitions.Add(Col0);
                    Col1 = new ColumnDefinition();
                    Col1.Width = new GridLength(2, GridUnitType.Star);
                    ColumnDefinitions.Add(Col1);
                    m_DatePickerControl = new ValueDatePicker(c);
                    m_RangeButton = new RangeButton(c);
                    Grid.SetColumn(m_DatePickerControl, 0);
                    Grid.SetColumn(m_RangeButton, 1);

                    // The order of Children does not decide placement, which comes from the column
                    // settings above, or tab order, which SetTabIndex sets.
                    Children.Add(m_RangeButton);
                    Children.Add(m_DatePickerControl);
                }
            } // class  DateRangePanel
            #endregion
        } // class ValueDateOrRangeSelect

        #endregion ValueDateOrRangeSelect

        #region ValueTrueFalse UserControl as a Class

        /// <summary>
        /// Two radio buttons. The query text is always "True" or "False", whatever labels the
        /// buttons show.
        /// </summary>
        private class ValueTrueFalse : Border
        {
            /// <summary>
            /// ResetControl updates row, then renumbers both radio buttons through SetTabIndex.
            /// </summary>
            public int row;
            public int col;
            Grid ParentGrid;
            MainWindow ParentWnd;
            public String PropertyName = String.Empty;

            /// <summary>
            /// Panel holding the two radio buttons. The accessors below reach them through its
            /// fields.
            /// </summary>
            TrueFalsePanel TFPanel = new TrueFalsePanel();

            #region TrueFalse Text Block Support 

            /// <summary>
            /// Checked from the start, so a new boolean row reads "True" until the user changes it.
            /// </summary>
            private class TrueButton : RadioButton
            {
                //
                // The TrueButton line control (think CListBox line)
                //
                internal TrueButton()
                  : base()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    Margin = new Thickness(10, 2, 0, 5) ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    Content = "True";
                    // This group name is replaced by a per-row name in TrueFalsePanel, so it only
                    // applies until then.
                    GroupName = "TrueFalseGroup";
                    IsChecked = true;
                } // TrueButton Control()
            }  // class TrueButton

            /// <summary>
            /// Starts unchecked; checking it through the shared group unchecks True.
            /// </summary>
            private class FalseButton : RadioButton
            {
                //
                // The FalseButton line control (think CListBox line)
                //
                internal FalseButton()
                  : base()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    Margin = new Thickness(10, 2, 0, 5) ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    Content = "False";
                    GroupName = "TrueFalseGroup";
                    IsChecked = false;
                } // FalseButton Control()
            }  // class FalseButton
            #endregion
            #region TrueFalse Panel Support

            //
            // The TrueFalse Main Docking Panel.
            //
            private class TrueFalsePanel : StackPanel
            {
                public TrueButton True = new TrueButton();
                public FalseButton False = new FalseButton(); 

                internal TrueFalsePanel()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    // With right-to-left flow the first child, False, is placed on the right, and
                    // True on the left.
                    FlowDirection = FlowDirection.RightToLeft;
                    Orientation = Orientation.Horizontal;
                    // Each row's pair is a group of its own, so checking one row leaves the others
                    // as they are.
                    True.GroupName = False.GroupName = "TrueFalseGroup" + Guid.NewGuid().ToString();
                    Children.Add(False);
                    Children.Add(True);
                }
            } // class TrueFalsePanel	

            #endregion

            #region ValueTrueFalse Control Contructor

            /// <summary>
            /// n is the property name; w is needed for the rebuild when either button becomes
            /// checked.
            /// </summary>
            internal ValueTrueFalse(int r, int c, Grid g, String n, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                PropertyName = n;
                ParentGrid = g;
                ParentWnd = w;

                Height = Double.NaN ;
                Width = Double.NaN ;

                BorderBrush = System.Windows.SystemColors.ActiveBorderBrush ;
                BorderThickness = new System.Windows.Thickness( 0.5 );

                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;

                Child = TFPanel;

                // Checked fires only on the button that becomes checked. The other one raises
                // Unchecked, which is not handled, so each switch rebuilds the text once.
                TFPanel.True.Checked += new System.Windows.RoutedEventHandler(True_Checked);
                TFPanel.False.Checked += new System.Windows.RoutedEventHandler(False_Checked);
                SetTabIndex();
            }

            /// <summary>
            /// Label only; the query text stays "True". It is set from the property's values when
            /// exactly two exist.
            /// </summary>
            public String TrueButtonName
            {
                get
                {
                    return TFPanel.True.Content.ToString();
                }
                set
                {
                    TFPanel.True.Content = value;
                }
            }
            /// <summary>
            /// Label for the False button, set to the first of two sorted values.
            /// </summary>
            public String FalseButtonName
            {
                get
                {
                    return TFPanel.False.Content.ToString();
                }
                set
                {
                    TFPanel.False.Content = value;
                }
            }

            /// <summary>
            /// IsChecked is nullable, so any state other than true, including null, reads as
            /// "False".
            /// </summary>
            public String CheckedRadioButtonText
            {
                get
                {
                    if (TFPanel.True.IsChecked == true)
                    {
                        return "True";
                    }
                    else
                    {
                        return "False";
                    }
                }
                set
                {
                    // Any value other than exactly "True" selects False.
                    if (value == "True")
                    {
                        TFPanel.True.IsChecked = true;
                    }
                    else
                    {
                        TFPanel.False.IsChecked = true ;
                    }
                }
            }

            public void SetTabIndex()
            {
                // True gets the even tab index and False the next one.
                TFPanel.True.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
                TFPanel.False.TabIndex = TFPanel.True.TabIndex + 1;
            }

            private void False_Checked(object sender, RoutedEventArgs e)
            {
                ParentWnd.BuildSearchText();
            }

            private void True_Checked(object sender, RoutedEventArgs e)
            {
                ParentWnd.BuildSearchText();
            }

            #endregion
        } // class ValueTrueFalse

        #endregion ValueTrueFalse

        #region ValueFolderSelect UserControl as a class

        /// <summary>
        /// Value control for folder path properties: a text box that can be typed in or filled
        /// through the browse button. The main window hooks the box's TextChanged so every change
        /// rebuilds the query.
        /// </summary>
        private class ValueFolderSelect : Border
        {
            public int row;
            public int col;
            Grid ParentGrid;
            MainWindow ParentWnd;
            public String PropertyName = String.Empty;

            /// <summary>
            /// Public so the main window can hook its text box's TextChanged.
            /// </summary>
            public FolderSelectPanel m_FolderPnl = new FolderSelectPanel();

            /// <summary>
            /// The window handle is passed to Browse as an int, as the shell browse call takes it.
            /// </summary>
            private void OnFolderButtonClicked(object sender, RoutedEventArgs e)
            {
                System.Windows.Interop.WindowInteropHelper helper = new WindowInteropHelper(ParentWnd);
          
                SylaTix.Shell_FolderBrowse sfd = new SylaTix.Shell_FolderBrowseClass();
                // The browse result replaces the box text.
                m_FolderPnl.m_FolderTxt.Text = sfd.Browse(helper.Handle.ToInt32(), "Please Select a folder.");
            }

            #region FolderSelect Panel Support

            public class FolderTextBox : TextBox
            {
                internal FolderTextBox ()
                  : base()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    Margin = new Thickness(5, 2, 2, 5) ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                }
            }  // class FolderTextBox

            /// <summary>
            /// Builds its icon from the SearchFolderHS resource at full size. The GDI handle is
            /// freed as soon as the BitmapSource has been made.
            /// </summary>
            public class FolderSelectButton : Button
            {
                internal FolderSelectButton ()
                  : base()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    Margin = new Thickness(5, 2, 2, 5) ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    IntPtr hBitmap = SearchAssist.Properties.Resources.SearchFolderHS.GetHbitmap();
                    Int32Rect icoRect = new Int32Rect();
                    icoRect.X = 0;
                    icoRect.Y = 0;
                    // These buttons use the bitmap's full size, unlike the fixed 16x16
                    // m_DefaultTypeImage.
                    icoRect.Width = SearchAssist.Properties.Resources.SearchFolderHS.Width;
                    icoRect.Height = SearchAssist.Properties.Resources.SearchFolderHS.Height;
                    BitmapSource WinIcon = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, icoRect, BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(hBitmap);
                    Image _image = new Image();
                    _image.Source = WinIcon;
                    Content = _image;
                }
            }  // class FolderSelectButton

            /// <summary>
            /// Docks the button on the right. The text box, added last, fills the rest because
            /// LastChildFill is set.
            /// </summary>
            public class FolderSelectPanel : DockPanel
            {
                public FolderTextBox m_FolderTxt = new FolderTextBox() ;
                public FolderSelectButton m_FolderBtn = new FolderSelectButton();

                internal FolderSelectPanel ()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    FlowDirection = FlowDirection.LeftToRight;
                    // LastChildFill applies to the last child added, which is the text box, so the
                    // add order below matters.
                    LastChildFill = true;
                    DockPanel.SetDock(m_FolderBtn, Dock.Right);
                    DockPanel.SetDock(m_FolderTxt, Dock.Left);
                    Children.Add(m_FolderBtn);
                    Children.Add(m_FolderTxt);
                }
            } // class FolderSelectPanel	
            #endregion

            #region ValueFolderSelect Control Contructor

            /// <summary>
            /// The button's Click is hooked after Child is set, and the tab indexes come last
            /// because they need row and col.
            /// </summary>
            public ValueFolderSelect(int r, int c, Grid g, String n, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                PropertyName = n;
                ParentGrid = g;
                ParentWnd = w;

                Height = Double.NaN ;
                Width = Double.NaN ;

                BorderBrush = System.Windows.SystemColors.ActiveBorderBrush;
                BorderThickness = new System.Windows.Thickness(0.5);

                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;

                Child = m_FolderPnl ;

                m_FolderPnl.m_FolderBtn.Click += new RoutedEventHandler(OnFolderButtonClicked);

                SetTabIndex();
            }

            /// <summary>
            /// Reads and writes the text box directly. Setting it raises TextChanged, so the hooked
            /// rebuild runs.
            /// </summary>
            public String Text
            {
                get
                {
                    return m_FolderPnl.m_FolderTxt.Text;
                }
                set
                {
                    m_FolderPnl.m_FolderTxt.Text = value;
                }
            }

            /// <summary>
            /// The text box gets the even index and the browse button the odd one after it.
            /// </summary>
            public void SetTabIndex()
            {
                m_FolderPnl.m_FolderTxt.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
                m_FolderPnl.m_FolderBtn.TabIndex = m_FolderPnl.m_FolderTxt.TabIndex + 1;
            }

            #endregion
        } // class ValueFolderSelect

        #endregion ValueFolderSelect

        #region ValueFileTypeSelect UserControl as a class

        /// <summary>
        /// m_ExtOrType true shows extensions and false shows type descriptions. m_SelectedKind is
        /// the kind this row holds in m_CurrentKindsList; m_SelectedText is the text last checked.
        /// </summary>
        private class ValueFileTypeSelect : Border
        {
            /// <summary>
            /// ResetControl updates row and renumbers both inner controls. The handlers here use
            /// row to find the property combo for KindReset.
            /// </summary>
            public int row;
            public int col;
            Grid ParentGrid;
            MainWindow ParentWnd;
            public String PropertyName = String.Empty;
            /// <summary>
            /// true for System.FileExtension, false for System.ItemTypeText, as chosen in
            /// OnPropertyComboBoxSelectionChanged.
            /// </summary>
            bool m_ExtOrType ;

            public String m_SelectedKind = String.Empty;
            public String m_SelectedText = String.Empty;
            public FileTypeSelectPanel m_FileTypePnl = new FileTypeSelectPanel();


            /// <summary>
            /// Opens the type browser modally and copies the chosen extension or description into
            /// the box. With smart selection on, it also moves this row's kind reference from the
            /// old kind to the new one.
            /// </summary>
            private void OnFileTypeButtonClicked(object sender, RoutedEventArgs e)
            {
                // A fresh browser window is built for each click, so its selection fields start
                // empty every time.
                BrowseFileTypesWindow FileTypeWnd = new BrowseFileTypesWindow();

                if (ParentWnd.m_SmartPropertySelection == true)
                {
                    // Removed holds the old kind and Added the new one; KindReset applies them in
                    // one call.
                    List<String> Added = new List<String>(); 
                    List<String> Removed = new List<String>();

                    // The old kind goes out and the new one comes in only when m_SFT finds the
                    // chosen extension; otherwise the counts stay as they were. An empty
                    // m_SelectedKind becomes an empty key, which KindReset skips unless that key
                    // exists.
                    Removed.Add(m_SelectedKind);

                    FileTypeWnd.ShowDialog();
                    if (m_ExtOrType == true)
                    {
                        // An empty pick, such as a cancelled dialog, leaves the box text as it
                        // was.
                        if (FileTypeWnd.m_SelectedExt != String.Empty)
                        m_FileTypePnl.m_FileTypeTxt.Text = FileTypeWnd.m_SelectedExt;
                    }
                    else
                    {
                        if (FileTypeWnd.m_SelectedDesc != String.Empty)
                        m_FileTypePnl.m_FileTypeTxt.Text = FileTypeWnd.m_SelectedDesc;
                    }

                    // Recording the text here stops OnGridControlLostFocus from verifying text the
                    // dialog has just set.
                    m_SelectedText = m_FileTypePnl.m_FileTypeTxt.Text;

                    // The kind is looked up by extension even when descriptions are shown.
                    if (m_SFT.MoveToValue(FileTypeWnd.m_SelectedExt) == true)
                    {
                        m_SelectedKind = m_SFT.GetKind();
                        Added.Add(m_SelectedKind);

                        // The property combo in the same row is what KindReset uses to find the
                        // starting row if the grid is rebuilt.
                        PropertyComboBox PCmb = ParentWnd.GetControlAtRowColumn(row, (int)ControlCols.PROPERTY) as PropertyComboBox;
                        ParentWnd.KindReset(PCmb, Added, Removed);
                    }
                }
                else
                {
                    // Without smart selection no kind is tracked, so m_SelectedKind keeps whatever
                    // value it had.
                    FileTypeWnd.ShowDialog();
                    if (m_ExtOrType == true)
                    {
                        if (FileTypeWnd.m_SelectedExt != String.Empty)
                            m_FileTypePnl.m_FileTypeTxt.Text = FileTypeWnd.m_SelectedExt;
                    }
                    else
                    {
                        if (FileTypeWnd.m_SelectedDesc != String.Empty)
                            m_FileTypePnl.m_FileTypeTxt.Text = FileTypeWnd.m_SelectedDesc;
                    }
                    m_SelectedText = m_FileTypePnl.m_FileTypeTxt.Text;
                }

                // Focus returns to the text box, so leaving it later runs the lost-focus check.
                m_FileTypePnl.m_FileTypeTxt.Focus();
            }

            #region FileTypeSelect Panel Support

            public class FileTypeTextBox : TextBox
            {
                internal FileTypeTextBox()
                    : base()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    Margin = new Thickness(5, 2, 2, 5);
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                }
            }  // class FileTypeTextBox

            /// <summary>
            /// Uses the same folder bitmap as the folder picker and frees its GDI handle the same
            /// way.
            /// </summary>
            public class FileTypeSelectButton : Button
            {
                internal FileTypeSelectButton()
                    : base()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    Margin = new Thickness(5, 2, 2, 5);
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    IntPtr hBitmap = SearchAssist.Properties.Resources.SearchFolderHS.GetHbitmap();
                    Int32Rect icoRect = new Int32Rect();
                    icoRect.X = 0;
                    icoRect.Y = 0;
                    icoRect.Width = SearchAssist.Properties.Resources.SearchFolderHS.Width;
                    icoRect.Height = SearchAssist.Properties.Resources.SearchFolderHS.Height;
                    BitmapSource WinIcon = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, icoRect, BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(hBitmap);
                    Image _image = new Image();
                    _image.Source = WinIcon;
                    Content = _image;
                }
            }  // class FileTypeSelectButton

            /// <summary>
            /// Same docking as FolderSelectPanel: the button on the right, and the text box, added
            /// last, filling the rest.
            /// </summary>
            public class FileTypeSelectPanel : DockPanel
            {
                public FileTypeTextBox m_FileTypeTxt = new FileTypeTextBox();
                public FileTypeSelectButton m_FileTypeBtn = new FileTypeSelectButton();

                internal FileTypeSelectPanel()
                {
                    Height = Double.NaN ;
                    Width = Double.NaN ;
                    HorizontalAlignment = HorizontalAlignment.Stretch;
                    VerticalAlignment = VerticalAlignment.Center;
                    FlowDirection = FlowDirection.LeftToRight;
                    LastChildFill = true;
                    DockPanel.SetDock(m_FileTypeBtn, Dock.Right);
                    DockPanel.SetDock(m_FileTypeTxt, Dock.Left);
                    Children.Add(m_FileTypeBtn);
                    Children.Add(m_FileTypeTxt);
                }
            } // class FileTypeSelectPanel	
            #endregion

            #region ValueFileTypeSelect Control Contructor

            /// <summary>
            /// ExtOrType decides whether dialog picks copy the extension (true) or the description
            /// (false) into the box.
            /// </summary>
            public ValueFileTypeSelect(int r, int c, Grid g, String n, MainWindow w, bool ExtOrType)
                : base()
            {
                row = r;
                col = c;
                PropertyName = n;
                ParentGrid = g;
                ParentWnd = w;
                m_ExtOrType = ExtOrType;

                Height = Double.NaN ;
                Width = Double.NaN ;

                BorderBrush = System.Windows.SystemColors.ActiveBorderBrush;
                BorderThickness = new System.Windows.Thickness(0.5);

                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;

                Child = m_FileTypePnl;

                m_FileTypePnl.m_FileTypeBtn.Click += new RoutedEventHandler(OnFileTypeButtonClicked);

                SetTabIndex();
            }

            /// <summary>
            /// Setting Text does not verify the type. ParseAndLoadAQSQuery calls VerifyFileType
            /// right after setting it.
            /// </summary>
            public String Text
            {
                get
                {
                    return m_FileTypePnl.m_FileTypeTxt.Text;
                }
                set
                {
                    m_FileTypePnl.m_FileTypeTxt.Text = value;
                }
            }

            /// <summary>
            /// The text box gets the even index and the browse button the odd one after it.
            /// </summary>
            public void SetTabIndex()
            {
                m_FileTypePnl.m_FileTypeTxt.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
                m_FileTypePnl.m_FileTypeBtn.TabIndex = m_FileTypePnl.m_FileTypeTxt.TabIndex + 1;
            }

            #endregion
        } // class ValueFileTypeSelect

        #endregion ValueFileTypeSelect

        #region LogicalComboBox UserControl as a class

        /// <summary>
        /// The conjunction column. Its three plain string items are compared by ToString in the
        /// text builders and the file loader.
        /// </summary>
        private class LogicalComboBox : ComboBox
        {
            internal int row;
            internal int col;
            internal Grid ParentGrid;

            #region LogicalComboBox Control Contructor

            /// <summary>
            /// Takes no window reference. AddSearchControls attaches the selection handler that
            /// adds or removes rows.
            /// </summary>
            internal LogicalComboBox(int r, int c, Grid g)
                : base()
            {
                row = r;
                col = c;
                ParentGrid = g;

                Height = Double.NaN ;
                Width = Double.NaN ;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Center;
                SetTabIndex();
                FontWeight = FontWeights.ExtraBold;
                // Items are And, Or and "." in that order. Index 2, ".", is selected before any
                // handler is attached, so a new row ends the query without adding another.
                this.AddText("And");
                this.AddText("Or");
                this.AddText(".");
                this.SelectedIndex = 2;
            }
            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }

            #endregion

        } // class LogicalComboBox

        #endregion LogicalComboBox

        #region  DeleteRowBtn UserControl as a class

        /// <summary>
        /// Optional button in column 6. Whoever creates it attaches OnClickDeleteRowButton, which
        /// deletes the row held in row.
        /// </summary>
        private class DeleteRowBtn : Button
        {
            internal int row;
            internal int col;
            internal Grid ParentGrid;
            internal MainWindow ParentWnd;

            #region DeleteRowButton Button Contructor

            /// <summary>
            /// w is needed only to look up the button template in the window's resources.
            /// </summary>
            internal DeleteRowBtn(int r, int c, Grid g, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                ParentGrid = g;
                ParentWnd = w;
                // The template comes from the window's resources; TryFindResource gives null when
                // the key is missing.
                Template = (ControlTemplate)(ParentWnd.TryFindResource("tmpltDeleteRowButton"));
                SetTabIndex();
            }

            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }
            #endregion

        } // class DeleteRow

        #endregion DeleteRow

        #region  InsertRowBtn UserControl as a class

        /// <summary>
        /// Optional button in column 7 whose row holds the row above the gap.
        /// OnClickInsertRowButton inserts a new row at row + 1.
        /// </summary>
        private class InsertRowBtn : Button
        {
            internal int row;
            internal int col;
            internal Grid ParentGrid;
            internal MainWindow ParentWnd;

            #region InsertRowButton Button Contructor

            /// <summary>
            /// w supplies the resource lookup for the insert template.
            /// </summary>
            internal InsertRowBtn(int r, int c, Grid g, MainWindow w)
                : base()
            {
                row = r;
                col = c;
                ParentGrid = g;
                ParentWnd = w;
                // Same lookup as DeleteRowBtn, using the insert button template.
                Template = (ControlTemplate)(ParentWnd.TryFindResource("tmpltInsertRowButton"));
                SetTabIndex();
            }

            public void SetTabIndex()
            {
                this.TabIndex = (row * ParentGrid.ColumnDefinitions.Count + col) * 2;
            }
            #endregion

        } // class InsertRowBtn

        #endregion InsertRowBtn

    } // public partial class MainWindow : Window

} // namespace SearchAssist
