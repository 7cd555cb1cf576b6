/*
 * Builds a plain-text error report from an exception and the application's current search state,
 * shows it in the window, appends it to a log file, and can mail it on request. The constructor
 * fills MessageBody once, and the report box, the log file and the send handler all use that same
 * string, so the mailed text matches the logged text. The log goes next to the running executable.
 * If that append fails, it goes to the user's personal folder instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System;
using System.Reflection;
using System.IO;
using System.Net.Mail;
using System.Net;

namespace SearchAssist
{
    public partial class ErrorWindow : Window
    {
        /// <summary>
        /// The finished report. It is set once in the constructor and then read by WriteErrorFile
        /// and OnClickSend.
        /// </summary>
        private String MessageBody;

        public ErrorWindow(Exception e, String ErrorText)
        {
            InitializeComponent();
            m_Title.Text = ErrorText;
            // MessageBody must be set before WriteErrorFile runs, because that method writes
            // whatever this field holds.
            MessageBody = BuildMessageBody(e);
            m_Report.Text = MessageBody;
            WriteErrorFile();
        }

        private String BuildMessageBody(Exception e)
        {
            /**-------------------------------------------------
             * Use the exception message to form the message to 
             * be sent via whatever method is chosen
             */
            String MessageBody = String.Empty;
            // The header line holds the local time and the local time zone, so a log entry can be
            // placed in time later.
            MessageBody += "Error : " + DateTime.Now.ToString() +
                " " + TimeZoneInfo.Local + "\n";
            MessageBody += e.Message + "\n";
            if (e.InnerException != null)
            {
                MessageBody += "Inner Exceptions :" + "\n";
                Exception ie;
                // Walks the whole inner-exception chain, outermost first. Each message runs
                // straight into its Source label on the same line, because nothing is added
                // between them.
                for (ie = e.InnerException; ie != null;
                                    ie = ie.InnerException)
                {
                    MessageBody += ie.Message +
                                    "Source : " + ie.Source + "\n";
                }
            }
            if (String.IsNullOrEmpty(e.StackTrace) == false)
            {
                MessageBody += "Stack Trace :" + "\n";
                MessageBody += e.StackTrace + "\n";
            }

            if (e.Data != null)
            {
                MessageBody += "Data :" + "\n";
                // Each Data entry becomes one Key/Value line. An empty collection still writes the
                // header.
                foreach (System.Collections.DictionaryEntry item in e.Data)
                {
                    MessageBody += "Key : " + item.Key
                            + " Value : " + item.Value + "\n";
                }
            }

            // This casts the running Application to SearchAssist.App. The last search text is
            // added only when it is non-empty.
            if (String.IsNullOrEmpty(((SearchAssist.App)(System.Windows.Application.Current)).m_LastIssuedSearchText) == false)
            {
                MessageBody += "Last Issued Search :" + "\n";
                MessageBody += ((SearchAssist.App)(System.Windows.Application.Current)).m_LastIssuedSearchText + "\n";
            }

            MainWindow mw;
            // The as-cast gives null when the main window is some other type, and the check below
            // then skips the search text.
            mw = System.Windows.Application.Current.MainWindow as MainWindow;

            if (mw != null && mw.m_AQSSearchTextBlock != null &&
                String.IsNullOrEmpty(mw.m_AQSSearchTextBlock.Text) == false)
            {
                MessageBody += "Search Text :" + "\n";
                MessageBody += mw.m_AQSSearchTextBlock.Text + "\n";
            }

            System.OperatingSystem osInfo = System.Environment.OSVersion;
            MessageBody += "Operating System :" + "\n";
            // The OS version ends the report with no trailing newline. WriteLine supplies one when
            // the report is logged.
            MessageBody += osInfo.VersionString;

            return MessageBody;
        }

        private void WriteErrorFile()
        {
            String strErrFilePath = String.Empty;

            Assembly _Assembly = Assembly.GetExecutingAssembly();
            Module _Module = _Assembly.GetModule("SearchAssist.exe");
            // The log file sits in the directory of the running executable module.
            strErrFilePath = System.IO.Path.GetDirectoryName(_Module.FullyQualifiedName)
                             + @"\SearchAssistErrors.txt";

            StreamWriter sw;

            try
            {
                sw = File.AppendText(strErrFilePath);
            }
            catch (Exception)
            {
                // The first append failed, so the same file name is tried in the user's personal
                // folder.
                strErrFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
                             + @"\SearchAssistErrors.txt";

                try
                {
                    sw = File.AppendText(strErrFilePath);
                }
                catch (Exception)
                {
                    // Both locations failed, so the user is told and nothing is written. The
                    // report stays on screen and can still be sent.
                    MessageBox.Show("Unable to write exception info to file " + strErrFilePath + ".",
                                     "Error",
                                      MessageBoxButton.OK,
                                      MessageBoxImage.Error);
                    return;
                }       
            }

            sw.WriteLine(MessageBody);

            sw.Close();
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnClickSend(object sender, RoutedEventArgs e)
        {
            MailMessage mail = new MailMessage("support@errorreports.example",
                                               "support@errorreports.example");
            mail.Subject = "Search Assistant Error Report";
            mail.SubjectEncoding = System.Text.Encoding.UTF8;
            mail.Body = MessageBody;
            mail.BodyEncoding = System.Text.Encoding.UTF8;

            SmtpClient smtp = new SmtpClient("errorreports.example");
            // Authenticates as the current Windows user rather than with stored credentials.
            smtp.Credentials = CredentialCache.DefaultNetworkCredentials;

            try
            {
                smtp.Send(mail);
                // The window closes only after a successful send. On failure it stays open, so the
                // user can retry or close it.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Send Message Failed !" + ex.Message + ".",
                                "Error",
                                 MessageBoxButton.OK,
                                 MessageBoxImage.Error);
            }
        }
    }
}
