namespace SearchAssist
{
    using System;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// Interaction logic for LicenseWindow.xaml. Shows whether this copy is registered or how many
    /// trial days are left, and registers a product key that passes LicenseCheck.
    /// </summary>
    public partial class LicenseWindow : System.Windows.Window
    {
        /// <summary>
        /// The trial days left, as LicenseCheck counts them; 0 or less once the trial is over.
        /// </summary>
        public int m_TrialDays = 0;

        #region Construction
        public LicenseWindow()
        {
            this.InitializeComponent();

            LicenseCheck verifier = new LicenseCheck();
            m_TrialDays = verifier.GetTrialDaysLeft();

            ShowLicenseState();
        }
        #endregion
        #region Button/Menu Click Handlers

        private void ShowLicenseState()
        {
            if (MainWindow.m_IsTrial == false)
            {
                m_LicenseStateTextBlock.Text = "This copy of Search Assistant is registered.";
            }
            else if (m_TrialDays > 0)
            {
                m_LicenseStateTextBlock.Text = "This is a trial copy of Search Assistant. " + m_TrialDays.ToString() + " days are left in the trial.";
            }
            else
            {
                m_LicenseStateTextBlock.Text = "The trial of Search Assistant is over. Please enter a product key to go on using it.";
            }
        }

        /// <summary>
        /// CheckProductKey returns true for a key that does not pass. A key that passes is saved and
        /// ends the trial; one that fails is refused and nothing changes.
        /// </summary>
        private void OnRegisterButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            LicenseCheck verifier = new LicenseCheck();
            if (verifier.CheckProductKey(m_ProductKeyTxt.Text) == false)
            {
                SearchAssist.Properties.Settings settings = new SearchAssist.Properties.Settings();
                settings.s_LicenseKey = m_ProductKeyTxt.Text;
                settings.Save();

                MainWindow.m_IsTrial = false;
                ShowLicenseState();
            }
            else
            {
                System.Windows.MessageBox.Show("This product key is not valid.", "Register", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private void OnCloseButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SearchAssist.Properties.Settings settings = new SearchAssist.Properties.Settings();
            System.Windows.Interop.HwndSource source = System.Windows.PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            System.Windows.Interop.HwndTarget target = source.CompositionTarget;
            if (settings.s_SoftwareRendering)
            {
                target.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
            else
            {
                target.RenderMode = System.Windows.Interop.RenderMode.Default;
            }
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            WinPlacement place = new WinPlacement(helper.Handle, "License");
            place.ReadWindowPlacement();
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            WinPlacement place = new WinPlacement(helper.Handle, "License");
            place.WriteWindowPlacement();
        }
        #endregion
    }
}
