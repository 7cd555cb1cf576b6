/*
 * Checks the texts that Search builds from its SearchWords, MSText and Location: the search-ms
 * link for Explorer and the SQL statement for a query.
 */
using System;
using SearchAssist;
using Xunit;

namespace SearchAssist.Tests
{
    /// <summary>
    /// Sending to Explorer and saving as .Txt or .Sql: the texts that Search builds.
    /// </summary>
    public class SearchTests
    {
        [Fact]
        public void ExplorerLinkHoldsWordsGridTextAndFolder()
        {
            Search s = new Search();
            s.SearchWords = "red car";
            s.MSText = "System.Kind:=document";
            s.Location = "C:\\My Docs";

            // The words and the location are escaped (space as %20, colon as %3a, backslash as
            // %5c), while MSText goes in unchanged.
            Assert.Equal("search-ms:query=red%20car&crumb=System.Kind:=document&crumb=location:C%3a%5cMy%20Docs&syntax:AQS&",
                         s.GetMSSearchProtocolText());
        }

        [Fact]
        public void ExplorerLinkWithoutWordsCarriesASpace()
        {
            Search s = new Search();
            s.MSText = "System.Kind:=document";

            // With no words the query is a lone %20, and with no Location no location crumb
            // appears.
            Assert.Equal("search-ms:query=%20&crumb=System.Kind:=document&syntax:AQS&", s.GetMSSearchProtocolText());
        }

        [Fact]
        public void SqlTextHoldsTheStatementForTheQuery()
        {
            Search s = new Search();
            s.BuildSqlText("red System.Kind:=document");

            Assert.Equal("SELECT \"System.ItemUrl\",\"System.Subject\" FROM \"SystemIndex\" WHERE FREETEXT('red System.Kind:=document')",
                         s.SQLText);
        }
    }
}
