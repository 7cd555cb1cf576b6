/*
 * Holds the parts of a search and sends it either to the Windows Search index through OLE DB or to
 * the shell as a search-ms URL. For the index, SubmitAQSSearch joins the search words and AQS text
 * and has BuildSqlText turn them into SQL and a connection string. It then runs the query and
 * hands itself to a results window while the reader is open. For the shell,
 * GetMSSearchProtocolText builds the URL from the words, the MS text and the location, and
 * SubmitAQSSearch_To_Explorer opens it. Both paths record the issued text on the application and
 * report connection or shell failures through its exception report.
 */
using System;
using System.Data.OleDb;
using System.Windows;
using System.Security.Permissions;

using Microsoft.Win32;

using Shell32;
using Microsoft.Search.Interop;



namespace SearchAssist
{
    public class Search
    {

        string m_LocalSearchText = String.Empty;
        string m_AQSSearchText = String.Empty;
        string m_MSSearchText = String.Empty;
        string m_SQLSearchText = String.Empty;
        string m_SQLConnect = String.Empty;
        string m_SearchWords = String.Empty;
        string m_Location = String.Empty;


        /// <summary>
        /// Public so the results window can read the open reader; it is closed and disposed right
        /// after the window is shown.
        /// </summary>
        public OleDbDataReader m_SearchResultQueryResults = null;
        /// <summary>
        /// Index of the System.Subject column in the reader, or -1 if the query returned no such
        /// column.
        /// </summary>
        public int m_SubjectOrdinalColumn;
     
        /// <summary>
        /// Parallel to m_Operators: each entry describes the operator at the same index, so both
        /// arrays must keep the same order and length.
        /// </summary>
        public string[] m_OperatorsText = { "Equal", "Not equal", "Less than", "Greater than", "Less than or equal", "Greater than or equal",
                                              "Starts with", "Ends with", "Contains", "Not Contains", "Equal with wildcards", "Word Equal", "Word starts with" };

        public string[] m_Operators = { "=", "<>", "<", ">", "<=", ">=",
                                          "~<", "~>", "~=", "~!", "~", "$=", "$<" };






        public Search()
        {
        }


        public string LocalText
        {
            get { return m_LocalSearchText; }
            set { m_LocalSearchText = value; }
        }

        public string AQSText
        {
            get { return m_AQSSearchText; }
            set { m_AQSSearchText = value; }
        }

        public string MSText
        {
            get { return m_MSSearchText; }
            set { m_MSSearchText = value; }
        }

        public string SQLText
        {
            get { return m_SQLSearchText; }
            set { m_SQLSearchText = value; }
        }

        public string SearchWords
        {
            get { return m_SearchWords; }
            set { m_SearchWords = value; }
        }

        public string Location
        {
            get { return m_Location; }
            set { m_Location = value; }
        }



        /// <summary>
        /// Linear lookup by exact match. "~=" sits at index 8 and returns "Contains"; an unknown
        /// operator returns an empty string.
        /// </summary>
        public string  GetOperatorText(string op)
        {
             for (int c=0; c < m_Operators.GetLength(0); c++)
             {
                 if (op == m_Operators[c])
                 {
                     return m_OperatorsText[c];
                 }
             }

             return (string.Empty);
        }



        public string EncodeURLSpecialCharacters(string s)
        {
            // '%' is encoded first so the '%' of later escapes is not encoded again, and "50% off"
            // becomes "50%25%20off". Letters, digits and characters not listed pass through
            // unchanged.
            s = s.Replace("%", "%25");
            s = s.Replace(" ", "%20");
            s = s.Replace("!", "%21");
            s = s.Replace("\"", "%22");
            s = s.Replace("#", "%23");
            s = s.Replace("$", "%24");
            s = s.Replace("&", "%26");
            s = s.Replace("'", "%27");
            s = s.Replace("(", "%28");
            s = s.Replace(")", "%29");
            s = s.Replace("*", "%2a");
            s = s.Replace("+", "%2b");
            s = s.Replace(",", "%2c");
            s = s.Replace("-", "%2d");
            s = s.Replace(".", "%2e");
            s = s.Replace("/", "%2f");
            s = s.Replace(":", "%3a");
            s = s.Replace(";", "%3b");
            s = s.Replace("<", "%3c");
            s = s.Replace("=", "%3d");
            s = s.Replace(">", "%3e");
            s = s.Replace("?", "%3f");
            s = s.Replace("@", "%40");
            s = s.Replace("[", "%5b");
            s = s.Replace("\\", "%5c");
            s = s.Replace("]", "%5d");
            s = s.Replace("^", "%5e");
            s = s.Replace("_", "%5F");
            s = s.Replace("`", "%60");
            s = s.Replace("{", "%7b");
            s = s.Replace("|", "%7c");
            s = s.Replace("}", "%7d");
            s = s.Replace("~", "%7e");
            return s;
        }



        /// <summary>
        /// Returns the first column whose name matches exactly, or -1.
        /// </summary>
        private int FindOrdinalColumn(string name, OleDbDataReader Dataset)
        {
            for (int cnt = 0; cnt < Dataset.FieldCount; cnt++)
            {
                if (Dataset.GetName(cnt) == name)
                {
                    return cnt;
                }
            }
            return (-1);
        }


        /// <summary>
        /// Must run before a connection is opened, because it sets both m_SQLConnect and
        /// m_SQLSearchText from the system index's query helper.
        /// </summary>
        public void BuildSqlText(string AQSQueryText)
        {

            CSearchManagerClass objSearchMgr = null;
            CSearchCatalogManagerClass objCatalogMgr = null;
            CSearchQueryHelperClass objQueryHelper = null;

            objSearchMgr = new CSearchManagerClass();
            objCatalogMgr =  (CSearchCatalogManagerClass)objSearchMgr.GetCatalog("SystemIndex");
            objQueryHelper = (CSearchQueryHelperClass)objCatalogMgr.GetQueryHelper();

            // Connection string
            m_SQLConnect = objQueryHelper.ConnectionString;

            // Query columns: the item URL and the subject
            objQueryHelper.QuerySelectColumns = "\"System.ItemUrl\",\"System.Subject\"" ;

            // Generate the SQL text from the AQS text
            m_SQLSearchText = objQueryHelper.GenerateSQLFromUserQuery(AQSQueryText);


        }



        public void SubmitAQSSearch()
        {
            try
            {
                // The search words and the AQS text are joined with one space, so empty search
                // words leave a leading space.
                BuildSqlText(m_SearchWords + ' ' + m_AQSSearchText);
                ((App)Application.Current).m_LastIssuedSearchText = m_SearchWords + ' ' + m_AQSSearchText;

                OleDbConnection ObjConnection = null;
                OleDbCommand ObjCommand = null;

                // Create and open connection
                ObjConnection = new OleDbConnection(m_SQLConnect);
                ObjConnection.Open();

                // Create command
                ObjCommand = new OleDbCommand(m_SQLSearchText, ObjConnection);

                // Execute the query
                m_SearchResultQueryResults = ObjCommand.ExecuteReader();
                m_SubjectOrdinalColumn = FindOrdinalColumn("System.Subject", m_SearchResultQueryResults);

                // The window receives this object and reads the results through its public fields.
                // Show does not wait for the window to close, and the reader is closed right
                // after, so the window must take the rows while it is built or shown.
                ResultsWindow NewResultsWindow = new ResultsWindow(this);
                NewResultsWindow.Show();


                // Close dataReader
                m_SearchResultQueryResults.Close();
                m_SearchResultQueryResults.Dispose();

                // Close command and connection
                ObjCommand.Dispose();
                ObjConnection.Close();
                ObjConnection.Dispose();
             }
            catch(Exception e)
            {
                // Keeps the message up to its first line feed and also drops the character just
                // before it, the carriage return of a CRLF pair. So "Bad query\r\nDetail" reports
                // "Bad query".
                string msg = string.Empty;
                if (!String.IsNullOrEmpty(e.Message))
                {
                    if (e.Message.IndexOf((char)10) > -1)
                    {
                        msg = e.Message.Substring(0, e.Message.IndexOf((char)10) - 1);
                    }
                    else
                    {
                        msg = e.Message;
                    }
                }
                ((App)Application.Current).CreateExceptionReport(e, "Error sending search to Window's Index !\n" + msg);
            }
        }




        /// <summary>
        /// Empty search words are stored back as a single space, which encodes to "%20", and MSText
        /// is appended without encoding. Words "report", MSText "kind:doc" and location "C:\Docs"
        /// give
        /// "search-ms:query=report&amp;crumb=kind:doc&amp;crumb=location:C%3a%5cDocs&amp;syntax:AQS&amp;".
        /// </summary>
        public string GetMSSearchProtocolText()
        {
            string AQSFullSearchText;
            if (m_SearchWords == String.Empty)
            {
                m_SearchWords = " ";
            }
            AQSFullSearchText = "search-ms:query=" + EncodeURLSpecialCharacters(m_SearchWords) + "&crumb=" + m_MSSearchText;
            if (!String.IsNullOrEmpty(m_Location))
            {
                AQSFullSearchText += "&crumb=location:" + EncodeURLSpecialCharacters(m_Location);
            }
            AQSFullSearchText += "&syntax:AQS&";

            return AQSFullSearchText;
        }



        /// <summary>
        /// These demands require full trust from callers and from any class deriving from this one.
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        [HostProtection(SecurityAction.LinkDemand, SharedState = true, Synchronization = true, ExternalProcessMgmt = true, SelfAffectingProcessMgmt = true)]
        [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]

        public void SubmitAQSSearch_To_Explorer()
        {
            // The URL is recorded before the shell call, so it is kept even if opening fails.
            string AQSFullSearchText = GetMSSearchProtocolText();
            ((App)Application.Current).m_LastIssuedSearchText = AQSFullSearchText;

            try
            {
                Shell32.ShellClass shl = new Shell32.ShellClass();
                // The shell opens the search-ms URL, and any failure from it is caught below.
                shl.Open(AQSFullSearchText);
            }
            catch (Exception e)
            {
                string msg = string.Empty;
                if (!String.IsNullOrEmpty(e.Message))
                {
                    if (e.Message.IndexOf((char)10) > -1)
                    {
                        msg = e.Message.Substring(0, e.Message.IndexOf((char)10) - 1);
                    }
                    else
                    {
                        msg = e.Message;
                    }
                }

                ((App)Application.Current).CreateExceptionReport(e, "Error sending search to Explorer !\n" + msg);
            }
        }
    }
}
