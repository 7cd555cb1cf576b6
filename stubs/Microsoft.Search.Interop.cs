// Stand-in for the Windows Search query helper (Microsoft.Search.Interop), which exists on Windows
// only. Only the members that Search.BuildSqlText calls are here. The query helper turns the
// user's query into a statement as text, as its caller saves and sends it; the query itself is
// not translated further.
using System;

namespace Microsoft.Search.Interop
{
    public class CSearchManagerClass
    {
        public CSearchCatalogManagerClass GetCatalog(string pszCatalog)
        {
            return new CSearchCatalogManagerClass(pszCatalog);
        }
    }

    public class CSearchCatalogManagerClass
    {
        private string m_Catalog;

        public CSearchCatalogManagerClass(string catalog)
        {
            m_Catalog = catalog;
        }

        public CSearchQueryHelperClass GetQueryHelper()
        {
            return new CSearchQueryHelperClass(m_Catalog);
        }
    }

    public class CSearchQueryHelperClass
    {
        private string m_Catalog;
        private string m_QuerySelectColumns = "\"System.ItemUrl\"";

        public CSearchQueryHelperClass(string catalog)
        {
            m_Catalog = catalog;
        }

        /// <summary>
        /// The Windows Search OLE DB provider's connection string.
        /// </summary>
        public string ConnectionString
        {
            get { return "Provider=Search.CollatorDSO;Extended Properties=\"Application=Windows\""; }
        }

        public string QuerySelectColumns
        {
            get { return m_QuerySelectColumns; }
            set { m_QuerySelectColumns = value; }
        }

        /// <summary>
        /// The caller's contract is a statement as text, so the query goes in as a literal with
        /// each ' doubled; there is no parameter to bind.
        /// </summary>
        public string GenerateSQLFromUserQuery(string pszQuery)
        {
            return "SELECT " + m_QuerySelectColumns + " FROM \"" + m_Catalog + "\" WHERE FREETEXT('"
                   + pszQuery.Trim().Replace("'", "''") + "')";
        }
    }
}
