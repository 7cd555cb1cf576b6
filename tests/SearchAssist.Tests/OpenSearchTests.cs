/*
 * Feeds saved AQS text to AQS_Parser and checks the Parsed_Row fields it yields: search words,
 * parentheses, property, operator, value, conjunction and location. The cases cover two rows
 * joined by AND, quoted values holding OR, parentheses or '=', short text with no conjunction, and
 * a row that lacks its opening parenthesis.
 */
using System;
using SearchAssist;
using Xunit;

namespace SearchAssist.Tests
{
    /// <summary>
    /// Opening a saved search: AQS_Parser turns the saved text into the grid's rows.
    /// </summary>
    public class OpenSearchTests
    {
        [Fact]
        public void SavedTwoRowQueryGivesItsRows()
        {
            // The ':=' splits into the property and the operator '='. The trailing ' in C:\Docs'
            // becomes the last row's Location, with its leading space kept.
            AQS_Parser parser = new AQS_Parser("red car (System.Kind:=document) AND ((System.Size:>5000)) in C:\\Docs");

            Assert.Equal(2, parser.Items.Count);
            AQS_Parser.Parsed_Row first = (AQS_Parser.Parsed_Row)parser.Items[0];
            Assert.Equal("red car", first.SearchWords);
            Assert.Equal("(", first.LeftParenText);
            Assert.Equal("System.Kind", first.PropertyName);
            Assert.Equal("=", first.Operator);
            Assert.Equal("document", first.ValueText);
            Assert.Equal(")", first.RightParenText);
            Assert.Equal("AND", first.Conjunction);

            AQS_Parser.Parsed_Row second = (AQS_Parser.Parsed_Row)parser.Items[1];
            Assert.Equal("((", second.LeftParenText);
            Assert.Equal("System.Size", second.PropertyName);
            Assert.Equal(">", second.Operator);
            Assert.Equal("5000", second.ValueText);
            Assert.Equal("))", second.RightParenText);
            // The last row has no conjunction after it, so it gets '.'.
            Assert.Equal(".", second.Conjunction);
            Assert.Equal(" in C:\\Docs", second.Location);
        }

        [Fact]
        public void QuotedValueHoldingOrStaysInOneRow()
        {
            // The quotes shield OR and the parentheses inside them, so one row results, with the
            // quotes removed from ValueText.
            AQS_Parser parser = new AQS_Parser("(System.Subject:=\"plans OR (draft)\")");

            Assert.Single(parser.Items);
            AQS_Parser.Parsed_Row row = (AQS_Parser.Parsed_Row)parser.Items[0];
            Assert.Equal("System.Subject", row.PropertyName);
            Assert.Equal("plans OR (draft)", row.ValueText);
        }

        [Fact]
        public void QuotedValueInOneTokenIsKept()
        {
            AQS_Parser parser = new AQS_Parser("(System.Title:=\"a=b\") in C:\\Docs");

            AQS_Parser.Parsed_Row row = (AQS_Parser.Parsed_Row)parser.Items[0];
            // The operator comes from the ':=' before the quote, not from the '=' inside the
            // value.
            Assert.Equal("=", row.Operator);
            Assert.Equal("a=b", row.ValueText);
            Assert.Equal(")", row.RightParenText);
            Assert.Equal(" in C:\\Docs", row.Location);
        }

        [Theory]
        [InlineData("ab")]
        [InlineData("abcd")]
        public void ShortRowWithoutConjunctionParses(string text)
        {
            Assert.Single(new AQS_Parser(text).Items);
        }

        [Fact]
        public void RowWithoutItsLeftParenthesisThrows()
        {
            // Assert.Throws matches the exact type, so the parser must throw a plain Exception,
            // not a subclass, when ')' closes a row that never opened one.
            Exception e = Assert.Throws<Exception>(() => new AQS_Parser("red System.Kind:=document)"));
            Assert.Equal("Bad Left Parenthesis", e.Message);
        }
    }
}
