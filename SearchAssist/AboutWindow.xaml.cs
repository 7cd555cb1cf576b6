/*
 * Drives the about dialog: the constructor fills the version text block with the assembly version
 * and a Windows release name, and the handlers close the dialog, run the shared update check, and
 * start a browser on the vendor site. On load it applies the software-rendering setting to the
 * window's composition target and calls ReadWindowPlacement under the key "License". On closing it
 * calls WriteWindowPlacement under that same key, so the two handlers must keep matching keys.
 */
namespace SearchAssist
{
    using System;
	using System.Windows.Interop;
	using System.Windows.Media;

    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : System.Windows.Window
    {
        #region Construction
	    public AboutWindow()
	    {
			this.InitializeComponent();

            //	Let's print the Windows version and service pack we're running.

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(AboutWindow));
            // The text block is only filled when the assembly resolves; otherwise it keeps
            // whatever the XAML gives it.
            if( null != assembly )
            {
                System.OperatingSystem os = System.Environment.OSVersion;
                string osname = "Windows";
                // Only NT platforms get a named release: Major 6 with Minor 0 appends " Vista" and
                // Minor 1 appends " 7". Any other version or platform leaves plain "Windows".
                if( os.Platform == PlatformID.Win32NT ) 
                {
                    switch( os.Version.Major )
                    {
                        case 6:
                            switch( os.Version.Minor )
                            {
                                case 0:     osname += " Vista"; break;
                                case 1:     osname += " 7"; break;
                            }
                            break;
                    }
                    // The service pack is appended only when a release name matched, so 6.1 with
                    // "Service Pack 1" yields "Windows 7 Service Pack 1", while an unmatched
                    // version stays "Windows" with no service pack.
                    if( osname != "Windows" )
                    {
                        osname = osname + " " + os.ServicePack;
                    }
                }
                System.Reflection.AssemblyName assemblyName = assembly.GetName();
                m_VersionTextBlock.Text = "Search Assistant " + assemblyName.Version.ToString() + " running on " + osname;
            }
	    }
	    #endregion
	    #region Button/Menu Click Handlers

        /// <summary>
        /// The OK Button has been clicked.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Extended routed event arguments object.</param>
        private void OnOKButtonClick( object sender, System.Windows.RoutedEventArgs e )
        {
            this.Close();
        }

        private void OnUpdateCheckClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The check runs synchronously on this thread. The wait cursor and "Checking" label
            // are set before it and restored only after MainWindow.CheckForUpdates returns.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            m_UpdateCheck.Content = "Checking";
            MainWindow.CheckForUpdates();
            m_UpdateCheck.Content = "Check for Updates";
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SearchAssist.Properties.Settings settings = new SearchAssist.Properties.Settings();
            // The HwndSource exists only once the window has a native handle, which is why this
            // runs in Loaded rather than in the constructor.
            System.Windows.Interop.HwndSource source = System.Windows.PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            System.Windows.Interop.HwndTarget target = source.CompositionTarget;
            if( settings.s_SoftwareRendering)
            {
                target.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
            else
            {
                target.RenderMode = System.Windows.Interop.RenderMode.Default;
            }
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            // OnClosing writes placement with this same key and handle type, so a change to the
            // key must be made in both places.
            WinPlacement place = new WinPlacement(helper.Handle, "License");
            place.ReadWindowPlacement();
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            WinPlacement place = new WinPlacement(helper.Handle, "License");
            place.WriteWindowPlacement();
        }

        private void OnVisitWebClick(object sender, System.Windows.RoutedEventArgs e)
        {
            //	Let's start IE with the site.
       
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = "IExplore.exe";
                process.StartInfo.Arguments = "http://www.softwarevendor.example/Default.html";
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                // Shell execution lets the bare executable name be resolved without a full path.
                // Any failure to start is caught below and shown in an error box instead of
                // propagating out of the click handler.
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
            catch( System.Exception exception )
            {
                System.Windows.MessageBox.Show( exception.Message, "An Error occured starting Internet Explorer.", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
	    #endregion
    }
}
