/*
 * Shows the rows of a finished search in a grid and, for the selected row, a preview plus its
 * path, store, size, dates and up to eight extra properties. The constructor copies every row from
 * the open query reader into Search_Result objects. OnLoaded restores the rendering mode and
 * window placement and shows the current selection, and each later selection change repeats
 * ShowPreviewAndInfoOnCurrentItem. File-type lookups in MainWindow.m_SFT decide whether a preview
 * handler or a picture box is used and whether Open is enabled. OnClosing saves the placement and
 * splitter width for the next window.
 */
using Microsoft.Win32;
using SearchAssist.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System;
using System.Windows.Forms.Integration;
using System.Collections.Generic;
using System.Windows.Forms;
using SylaTix;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;

namespace SearchAssist
{
    public partial class ResultsWindow : Window
    {
        /// <summary>
        /// The open command found for the current item's type. An empty value disables the Open
        /// button.
        /// </summary>
        private String m_OpenCmd = String.Empty;
        private Search m_Search;
        private Search_Result m_Result;

        /// <summary>
        /// Created on the first item that needs a preview handler and reused for every later one.
        /// </summary>
        private PreviewHost m_PrevHost;
        private WindowsFormsHost FormForPreview;
        /// <summary>
        /// Created together with FormForPreview on the first picture that has no preview handler,
        /// then reused.
        /// </summary>
        private PictureBox m_PicturePreview;

        public ResultsWindow(Search s)
        {
            InitializeComponent();
            m_Search = s;

            // The rows are read here, while the reader is still open: SubmitAQSSearch closes it as
            // soon as Show returns.
            List<Search_Result> results = new List<Search_Result>();
            while (s.m_SearchResultQueryResults.Read())
            {
                String subject = String.Empty;
                // An ordinal of -1 means the query has no subject column, so every row gets an
                // empty subject.
                if (s.m_SubjectOrdinalColumn != -1)
                {
                    subject = s.m_SearchResultQueryResults.GetValue(s.m_SubjectOrdinalColumn).ToString();
                }
                results.Add(new Search_Result(s.m_SearchResultQueryResults["System.ItemUrl"].ToString(), subject));
            }
            m_ResultsDataGrid.ItemsSource = results;

            // The width that OnClosing saved for the results list side of the splitter.
            Settings settings = new Settings();
            m_ResultsGrid.ColumnDefinitions[0].Width = settings.s_ResultsNameColumnLength;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Settings settings = new Settings();

            HwndSource _HwndSource = PresentationSource.FromVisual(this) as HwndSource;
            HwndTarget _HwndTarget = _HwndSource.CompositionTarget;

            // A saved setting chooses software-only rendering for this window's composition
            // target.
            if (settings.s_SoftwareRendering == true)
            {
                _HwndTarget.RenderMode = RenderMode.SoftwareOnly;
            }
            else
            {
                _HwndTarget.RenderMode = RenderMode.Default;
            }

            /** Set Position **/
            System.Windows.Interop.WindowInteropHelper helper =
                            new System.Windows.Interop.WindowInteropHelper(this);

            // Restores the size and position stored under the "Results" key, which OnClosing
            // writes back.
            WinPlacement _winPlacement = new WinPlacement(helper.Handle,
                                                          "Results");
            _winPlacement.ReadWindowPlacement();

            Title += m_Search.AQSText;
            m_ResultsTxt.Text = "Objects # : " + m_ResultsDataGrid.Items.Count.ToString();
            m_ResultsDataGrid.Focus();

            // Fills the preview and details for whichever row the grid has selected at load time.
            if (this.IsInitialized == true)
            {
                ShowPreviewAndInfoOnCurrentItem();
            }
        }

        /// <summary>
        /// Fills rect with the screen coordinates of the given window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowRect(Int32 hWnd, ref RECT rect);

        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_PrevHost != null && m_PrevHost.m_Preview != null)
            {
                // CleanUp runs on every way of closing, while the hosted preview window still
                // exists.
                m_PrevHost.m_Preview.CleanUp();
            }

            /** Save Window Placement **/
            System.Windows.Interop.WindowInteropHelper helper =
                            new System.Windows.Interop.WindowInteropHelper(this);

            WinPlacement _winPlacement = new WinPlacement(helper.Handle,
                                                          "Results");
            _winPlacement.WriteWindowPlacement();

            Settings settings = new Settings();
            // The constructor reads this saved width back to size the results list column.
            settings.s_ResultsNameColumnLength = m_ResultsGrid.
                                                ColumnDefinitions[0].Width;
            settings.Save();
        }

        private void ShowPreviewAndInfoOnCurrentItem()
        {
            m_Result = m_ResultsDataGrid.SelectedItem as Search_Result;

            if (m_Result != null)
            {
                // Mail items have no file path, so the store display name and the folder name
                // stand in for it.
                if (m_Result.Store == "mapi")
                {
                    m_PathTxt.Text = "Path : " + m_Result.MapiPath.m_StoreDisplayName + " /" + m_Result.MapiPath.m_FolderName;
                }
                else
                {
                    m_PathTxt.Text = "Path : " + m_Result.Path;
                }
                m_PathToolTip.Text = m_PathTxt.Text;
                m_StoreTxt.Text    = "Store : " + m_Result.Store;

                Settings settings = new Settings();

                /* Extract file type to be searched against properties 
                 * and extensions */
                String ext;
                if (m_Result.Store == "mapi")
                {
                    ext = "msg";
                }
                else
                {
                    // The extension is the text after the last dot. For example, "notes.v2.docx"
                    // splits into three parts and yields "docx", and a URL with no dot yields the
                    // whole URL.
                    String[] exts = m_Result.URL.Split('.');
                    ext = exts[exts.GetUpperBound(0)];
                }

                // Get Preview CLSID for specific file type.

                String previewCLSIDString = String.Empty;
                String kind = String.Empty;
                String previewprops = String.Empty;
                m_OpenCmd = String.Empty;

                // The lookup tries the lower-case key first and then the upper-case one, so "JPG"
                // tries ".jpg" and then ".JPG". Only a match sets the CLSID, kind, properties and
                // open command; with no match they all stay empty.
                if (MainWindow.m_SFT.MoveToValue
                                                ('.' + ext.ToLower()) == true)
                {
                    previewCLSIDString = MainWindow.m_SFT.
                                                        GetPreviewCLSIDString();
                    kind = MainWindow.m_SFT.GetKind();
                    previewprops = MainWindow.m_SFT.GetPreviewProps();
                    m_OpenCmd = MainWindow.m_SFT.GetOpenCommand();
                }
                else if (MainWindow.m_SFT.MoveToValue
                                               ('.' + ext.ToUpper()) == true)
                {
                    previewCLSIDString = MainWindow.m_SFT.
                                                        GetPreviewCLSIDString();
                    kind = MainWindow.m_SFT.GetKind();
                    previewprops = MainWindow.m_SFT.GetPreviewProps();
                    m_OpenCmd = MainWindow.m_SFT.GetOpenCommand();
                }

                if (m_Result.Store == "mapi")
                {
                    // Mail items get their handler and open command from the "msg" entry, but
                    // their property list comes from this message-class entry when it exists.
                    ext = "MAPI/IPM.Message";
                    if (MainWindow.m_SFT.MoveToValue(ext) == true)
                    {
                        previewprops = MainWindow.m_SFT.GetPreviewProps();
                    }
                }

                if (m_OpenCmd == String.Empty)
                {
                    m_OpenResultBtn.IsEnabled = false;
                }
                else
                {
                    m_OpenResultBtn.IsEnabled = true;
                }

                // A picture with no preview handler is shown in a zoomed WinForms PictureBox
                // instead of a shell preview.
                if (kind == "picture" && previewCLSIDString == String.Empty)
                {
                    /** Set Preview Host for picture if no preview handler exists **/
                    if (m_PicturePreview == null)
                    {
                        FormForPreview = new WindowsFormsHost();
                        m_PicturePreview = new PictureBox();
                        m_PicturePreview.SizeMode = PictureBoxSizeMode.Zoom;
                    }
                    // The image loads from Path plus URL, the same file path used below for size
                    // and dates.
                    m_PicturePreview.ImageLocation = m_Result.Path + m_Result.URL;
                    FormForPreview.Child = m_PicturePreview;
                    m_ResultsPreviewHost.Child = FormForPreview;
                }
                else
                {
                    /** Set Preview Host for other file types **/
                    if (m_PrevHost == null)
                    {
                        /** Get coordinates **/
                        HwndSource _HwndPreview = (HwndSource)
                                         PresentationSource.FromVisual(m_ResultsPreviewHost);
                        RECT rectPrev = new RECT();
                        // Gets the screen rectangle of the window that hosts the preview area. Its
                        // left and top, plus the area's actual width and height, form the bounds,
                        // and they are measured only once, when the host is first built.
                        GetWindowRect(_HwndPreview.Handle.ToInt32(), ref rectPrev);

                        m_PrevHost = new PreviewHost(new HandleRef(this, _HwndPreview.Handle), //Parent Handle
                                                            rectPrev.left,
                                                            rectPrev.top,
                                                            (Int32)(rectPrev.left + m_ResultsPreviewHost.ActualWidth),
                                                            (Int32)(rectPrev.top + m_ResultsPreviewHost.ActualHeight));
                    }

                    // The preview and property calls take a store-prefixed path made of the store,
                    // a colon, Path and URLName, not the plain file path.
                    String path = m_Result.Store + ":" + m_Result.Path + m_Result.URLName;
                    m_PrevHost.m_Preview.StartPreview(path, previewCLSIDString);
                    m_ResultsPreviewHost.Child = m_PrevHost;
                }

                // Cleared first, so a mail item or a missing file shows no size or dates from the
                // previous item.
                m_SizeTxt.Text = String.Empty;
                m_ModifiedTxt.Text = String.Empty;
                m_AccessTxt.Text = String.Empty;

                // Size and dates come from the file system only for the file store, and only when
                // the file exists.
                if (m_Result.Store == "file")
                {
                    FileInfo fi = new FileInfo(m_Result.Path + m_Result.URL);
                    if (fi.Exists == true)
                    {
                        m_SizeTxt.Text = "Size : " + fi.Length.ToString();
                        m_ModifiedTxt.Text = "Modfied : " + fi.LastWriteTime.ToShortDateString();
                        m_AccessTxt.Text = "Accessed : " + fi.LastAccessTime.ToShortDateString();
                    }
                }

                // All eight slots are cleared, so a type with no preview properties shows nothing
                // left over from the previous item.
                m_AdvProp1Txt.Text = String.Empty;
                m_AdvProp1Tip.Text = String.Empty;

                m_AdvProp2Txt.Text = String.Empty;
                m_AdvProp2Tip.Text = String.Empty;

                m_AdvProp3Txt.Text = String.Empty;
                m_AdvProp3Tip.Text = String.Empty;

                m_AdvProp4Txt.Text = String.Empty;
                m_AdvProp4Tip.Text = String.Empty;

                m_AdvProp5Txt.Text = String.Empty;
                m_AdvProp5Tip.Text = String.Empty;

                m_AdvProp6Txt.Text = String.Empty;
                m_AdvProp6Tip.Text = String.Empty;

                m_AdvProp7Txt.Text = String.Empty;
                m_AdvProp7Tip.Text = String.Empty;

                m_AdvProp8Txt.Text = String.Empty;
                m_AdvProp8Tip.Text = String.Empty;

                if (previewprops != String.Empty)
                {
                    List<String> vals = new List<String>();
                    // The values are read at indices 0 through 7, so this call must fill at least
                    // eight entries, one for each slot.
                    MainWindow.m_FPC.GetPreviewPropertyValues(m_Result.Store + ":"
                                                              + m_Result.Path + m_Result.URLName,
                                                              previewprops,
                                                              ref vals);

                    m_AdvProp1Txt.Text = vals[0];
                    m_AdvProp1Tip.Text = vals[0];

                    m_AdvProp2Txt.Text = vals[1];
                    m_AdvProp2Tip.Text = vals[1];

                    m_AdvProp3Txt.Text = vals[2];
                    m_AdvProp3Tip.Text = vals[2];

                    m_AdvProp4Txt.Text = vals[3];
                    m_AdvProp4Tip.Text = vals[3];

                    m_AdvProp5Txt.Text = vals[4];
                    m_AdvProp5Tip.Text = vals[4];

                    m_AdvProp6Txt.Text = vals[5];
                    m_AdvProp6Tip.Text = vals[5];

                    m_AdvProp7Txt.Text = vals[6];
                    m_AdvProp7Tip.Text = vals[6];

                    m_AdvProp8Txt.Text = vals[7];
                    m_AdvProp8Tip.Text = vals[7];
                }

                if (m_ResultsDataGrid.HasItems == true)
                {
                    // Makes the first selected cell the current cell, so keyboard navigation
                    // continues from the selected row.
                    m_ResultsDataGrid.CurrentCell = m_ResultsDataGrid.SelectedCells[0];
                }
            }
        }

        private void OnResultsDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips selection changes that arrive before the window has finished initializing.
            if (this.IsInitialized == true)
            {
                ShowPreviewAndInfoOnCurrentItem();
            }
        }

        private void OnOpenResultBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process p = new Process();

                String path;
                // Mail items open through the store-prefixed path. Other items use the file path
                // with forward slashes turned into backslashes, so "C:/docs/" plus "a.txt" becomes
                // "C:\docs\a.txt".
                if (m_Result.Store == "mapi")
                {
                    path = m_Result.Store + ":" + m_Result.Path + m_Result.URLName;
                }
                else
                {
                    path = m_Result.Path + m_Result.URL;
                    path = path.Replace("/", "\\");
                }
                p.StartInfo.FileName = path;
                // Shell execute lets Windows pick the program registered for the item's type.
                p.StartInfo.UseShellExecute = true;

                p.Start();
                p.Dispose();
            }
            catch (System.Exception)
            {
                // Any failure to start the process, including a missing file or no associated
                // program, ends in this message.
                System.Windows.MessageBox.Show("An error occurred opening the selected file !",
                                "Open Error",
                                 MessageBoxButton.OK,
                                 MessageBoxImage.Error);
            }
        }

        private void OnCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
