using System;
using SearchAssist;
using Xunit;

namespace SearchAssist.Tests
{
    /// <summary>
    /// Values in a query: File_Properties.FormatTextForAQS turns what the grid shows into what AQS
    /// stores.
    /// </summary>
    public class FilePropertiesTests
    {
        private static File_Properties s_Properties = new File_Properties();

        [Theory]
        [InlineData("5 KB", "System.Size", "5000")]
        [InlineData("1:02:03", "System.Media.Duration", "37230000000")]
        [InlineData("Document", "System.Kind", "document")]
        [InlineData("Saved Search", "System.Kind", "Saved Search")]
        [InlineData("C:\\Docs (old)", "n/a", "\"C:\\Docs (old)\"")]
        public void FormatsValueForAQS(string value, string property, string expected)
        {
            Assert.Equal(expected, s_Properties.FormatTextForAQS(value, property));
        }
    }
}
