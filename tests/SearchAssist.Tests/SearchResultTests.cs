/*
 * Splits item URLs with Search_Result and checks that the parts rebuild the URL whole.
 */
using System;
using SearchAssist;
using Xunit;

namespace SearchAssist.Tests
{
    /// <summary>
    /// The results: each row's item URL split the way ResultsWindow uses it.
    /// </summary>
    public class SearchResultTests
    {
        [Fact]
        public void FileUrlGivesTheFileOnDisk()
        {
            Search_Result r = new Search_Result("file:C:/docs/a.txt", String.Empty);

            Assert.Equal("file", r.Store);
            Assert.Equal("C:/docs/a.txt", r.Path + r.URL);
            Assert.Equal("file:C:/docs/a.txt", r.Store + ":" + r.Path + r.URLName);
        }

        [Fact]
        public void MapiUrlGivesStoreFolderAndSubject()
        {
            // Splitting the path on '/' gives {S-1-5-21-1004}, Mailbox - Ann($1f2e3d), 0 and
            // Inbox. The second segment, cut before '($', is the store, and the last is the
            // folder. item0001 is the URLName.
            string url = "mapi://{S-1-5-21-1004}/Mailbox - Ann($1f2e3d)/0/Inbox/item0001";
            Search_Result r = new Search_Result(url, "Quarterly plans");

            Assert.Equal("mapi", r.Store);
            Assert.Equal(url, r.Store + ":" + r.Path + r.URLName);
            Assert.Equal("Mailbox - Ann", r.MapiPath.m_StoreDisplayName);
            Assert.Equal("Inbox", r.MapiPath.m_FolderName);
            // For mapi items, a subject that is not empty replaces URL.
            Assert.Equal("Quarterly plans", r.URL);
        }
    }
}
