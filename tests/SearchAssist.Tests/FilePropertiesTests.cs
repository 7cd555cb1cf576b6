/*
 * Checks two File_Properties paths against fixed data: FormatTextForAQS must turn grid text for a
 * property into its AQS form, and GetPreviewPropertyValues must fill preview lines for a file: URL
 * rebuilt from a Search_Result. The preview test writes a real file, because the values are read
 * from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SearchAssist;
using Xunit;

namespace SearchAssist.Tests
{
    /// <summary>
    /// Values in a query: File_Properties.FormatTextForAQS turns what the grid shows into what AQS
    /// stores; the results window's preview lines come from GetPreviewPropertyValues.
    /// </summary>
    public class FilePropertiesTests
    {
        /// <summary>
        /// One instance is shared by every case in this class.
        /// </summary>
        private static File_Properties s_Properties = new File_Properties();

        /// <summary>
        /// Sizes count 1000 bytes to a KB, so 1.5 MB gives 1500000. A unit with no number comes
        /// back unchanged. 1:02:03 is 3723 seconds, given as 37230000000, ten million to a second.
        /// </summary>
        [Theory]
        [InlineData("5 KB", "System.Size", "5000")]
        [InlineData("1.5 MB", "System.Size", "1500000")]
        [InlineData("KB", "System.Size", "KB")]
        [InlineData("1:02:03", "System.Media.Duration", "37230000000")]
        [InlineData("Document", "System.Kind", "document")]
        [InlineData("Saved Search", "System.Kind", "Saved Search")]
        [InlineData("C:\\Docs (old)", "n/a", "\"C:\\Docs (old)\"")]
        public void FormatsValueForAQS(string value, string property, string expected)
        {
            Assert.Equal(expected, s_Properties.FormatTextForAQS(value, property));
        }

        [Fact]
        public void PreviewLinesSkipSizeAndDatesAndEmptyValues()
        {
            // A folder named by a new Guid keeps runs apart, and the finally block deletes it even
            // when an assertion fails.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "notes.txt");
            File.WriteAllText(file, "x");

            try
            {
                Search_Result r = new Search_Result("file:" + file, String.Empty);
                List<string> vals = new List<string>();

                s_Properties.GetPreviewPropertyValues(r.Store + ":" + r.Path + r.URLName,
                                                      "prop:*System.ItemNameDisplay;System.Size;System.Title;System.FileExtension",
                                                      ref vals);

                // Eight entries are expected. The name and extension lines come first and the
                // third is empty, so the size, listed second in the prop: text, gives no line
                // between them.
                Assert.Equal(8, vals.Count);
                Assert.Equal("Name : notes.txt", vals[0]);
                Assert.Equal("File extension : .txt", vals[1]);
                Assert.Equal(String.Empty, vals[2]);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
