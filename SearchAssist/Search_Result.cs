using System;

namespace SearchAssist
{
    /// <summary>
    /// One row of the results, made from the row's System.ItemUrl and System.Subject. Store is the
    /// text before the first ':', Path runs up to and with the last '/', and URLName is the rest,
    /// so Store + ":" + Path + URLName gives the item URL back whole. Example: "file:C:/docs/a.txt"
    /// gives Store "file", Path "C:/docs/" and URL and URLName "a.txt".
    /// </summary>
    public class Search_Result
    {
        /// <summary>
        /// Where a mail item lives: the store's display name and the folder that holds the item.
        /// </summary>
        public class Mapi_Path
        {
            public String m_StoreDisplayName = String.Empty;
            public String m_FolderName = String.Empty;
        }

        private String m_Store;
        private String m_Path;
        private String m_URL;
        private String m_URLName;
        public Mapi_Path MapiPath = new Mapi_Path();

        public Search_Result(String itemUrl, String subject)
        {
            int colon = itemUrl.IndexOf(':');
            m_Store = (colon > -1) ? itemUrl.Substring(0, colon) : String.Empty;

            String rest = itemUrl.Substring(colon + 1);
            m_Path = rest.Substring(0, rest.LastIndexOf('/') + 1);
            m_URLName = rest.Substring(m_Path.Length);
            m_URL = m_URLName;

            if (m_Store == "mapi")
            {
                // "//{SID}/Mailbox - Ann($1f2e)/0/Inbox/" gives the store "Mailbox - Ann", the
                // segment after the authority, and the folder "Inbox", the last one.
                String[] segments = m_Path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length > 0)
                {
                    String store = segments[segments.Length > 1 ? 1 : 0];
                    if (store.IndexOf("($") > -1)
                    {
                        store = store.Substring(0, store.IndexOf("($"));
                    }
                    MapiPath.m_StoreDisplayName = store;
                    MapiPath.m_FolderName = segments[segments.Length - 1];
                }

                if (String.IsNullOrEmpty(subject) == false)
                {
                    m_URL = subject;
                }
            }
        }

        public String Store
        {
            get
            {
                return m_Store;
            }
        }

        public String Path
        {
            get
            {
                return m_Path;
            }
        }

        public String URL
        {
            get
            {
                return m_URL;
            }
        }

        public String URLName
        {
            get
            {
                return m_URLName;
            }
        }
    }
}
