using System;
using System.Windows;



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

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {

            CreateExceptionReport(e.Exception,"A Fatal Exception has occured !\n Search Assist will exit.");
            // ShowDialog blocks, so shutdown starts only after the error window is closed.
            Shutdown();
        }

        public void CreateExceptionReport(Exception error, String text)
        {
            ErrorWindow errorwindow = new ErrorWindow(error,text);
            errorwindow.ShowDialog();
        }

    }
}
