using System;
using System.Windows;
using System.Windows.Media;



using System.Windows.Threading;

namespace SearchAssist
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public string m_LastIssuedSearchText = string.Empty;

        public string ErrorFileName = string.Empty;

        /// <summary>
        /// Sets the application brushes from the saved colour scheme, which OptionsWindow saves.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            SearchAssist.Properties.Settings settings = new SearchAssist.Properties.Settings();
            Resources["app_BackgroundBrush"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(settings.s_ColorBackground));
            Resources["app_ForegroundBrush"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(settings.s_ColorForeground));
            Resources["app_HiBackgroundBrush"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(settings.s_ColorHiliteBackground));
            base.OnStartup(e);
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {

            CreateExceptionReport(e.Exception,"A Fatal Exception has occured !\n Search Assist will exit.");
            // ShowDialog blocks, so shutdown starts only after the error window is closed. The
            // exception counts as handled, so the program shuts down instead of crashing.
            e.Handled = true;
            Shutdown();
        }

        public void CreateExceptionReport(Exception error, String text)
        {
            ErrorWindow errorwindow = new ErrorWindow(error,text);
            errorwindow.ShowDialog();
        }

    }
}
