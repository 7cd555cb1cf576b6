/*
 * Splits an Advanced Query Syntax string into rows, and each row into named parts. The constructor
 * masks quoted text and cuts the input after each " AND" or " OR" that is followed by " (" outside
 * quotes. It wraps each piece in a Parsed_Row and calls Parse on every row in order. Parse
 * tokenises its row, rejoins quoted phrases and splits operators and parentheses off words. It
 * then fills its slots by walking from the end of the row backwards. Items exposes the rows in
 * input order, and a bad parenthesis run in any row throws out of the constructor.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Windows.Controls;




namespace SearchAssist
{
    public class AQS_Parser
    {
        /// <summary>
        /// Rows in the order they appear in the input; each one has been parsed by the time the
        /// constructor returns.
        /// </summary>
        ArrayList m_Parsed_Rows;
        string m_originalText = string.Empty;
        string m_keywordsText = string.Empty;
        string m_locationText = string.Empty;

        /// <summary>
        /// A null argument throws at the first loop, and an empty one yields no rows. Example:
        /// "(author:=smith) AND (title:=x)" becomes the rows "(author:=smith) AND" and "
        /// (title:=x)", and the leading space stays with the second row.
        /// </summary>
        public AQS_Parser(string Aqs_Text)
        {
            m_originalText = Aqs_Text;

            m_Parsed_Rows = new ArrayList();
            m_Parsed_Rows.Capacity = 25;

            String Selected_Text = string.Empty;
            int andPos, orPos;
            int conjunctionPos, conjunctionLength;
            // Built to the same length as the input, with every character between quote marks
            // replaced by 'x'. A conjunction inside a quoted phrase is therefore never found, and
            // indexes in the mask line up with indexes in Aqs_Text.
            string textMask = string.Empty;
            bool inQuote = false;


            for (int i = 0; i < Aqs_Text.Length; i++)
            {
                if (Aqs_Text[i] == '"')
                {
                    textMask += Aqs_Text.Substring(i, 1);
                    if (!inQuote)
                    {
                        inQuote = true;
                    }
                    else
                    {
                        inQuote = false;
                    }
                }
                else if (inQuote)
                {
                    textMask += 'x';
                }
                else
                {
                    textMask += Aqs_Text.Substring(i, 1);
                }
            }

            // Each pass cuts one row off the front of both Aqs_Text and textMask by the same
            // length, which keeps them aligned. Selected_Text is never empty while input remains,
            // so the loop ends.
            while ((!String.IsNullOrEmpty(Aqs_Text)))
             {
                 if ((andPos = textMask.ToUpper().IndexOf(" AND (")) == -1)
                 {
                     // Int32.MaxValue marks "not found" so the other conjunction wins the
                     // comparison. When neither is found, conjunctionPos fails the length test
                     // and the rest becomes one row, so conjunctionPos + conjunctionLength is
                     // never evaluated for it.
                     andPos = Int32.MaxValue;
                 }
                 if ((orPos = textMask.ToUpper().IndexOf(" OR (")) == -1)
                 {
                     orPos = Int32.MaxValue;
                 }
                 // The earlier conjunction wins. The length takes in the leading space and the
                 // word but not " (", so " AND (" found at position 15 selects the first 19
                 // characters and the '(' starts the next row.
                 if (andPos < orPos)
                 {
                     conjunctionPos = andPos;
                     conjunctionLength = 4;
                 }
                 else
                 {
                     conjunctionPos = orPos;
                     conjunctionLength = 3;
                 }

                 if (conjunctionPos < Aqs_Text.Length)
                 {
                     Selected_Text = Aqs_Text.Substring(0, conjunctionPos + conjunctionLength);
                 }
                 else
                 {
                     Selected_Text = Aqs_Text;
                 }

                 if (!String.IsNullOrEmpty(Selected_Text))
                 {
                     m_Parsed_Rows.Add(new Parsed_Row(Selected_Text));
                     if (Aqs_Text.Length > Selected_Text.Length)
                     {
                         Aqs_Text = Aqs_Text.Substring(Selected_Text.Length);
                         textMask = textMask.Substring(Selected_Text.Length);
                     }
                     else
                     {
                         Aqs_Text = string.Empty;
                     }
                 }

             }


             // Parse_Textbox_Rows
             foreach (Parsed_Row row in m_Parsed_Rows)
             {
                 // Parse can throw on a bad parenthesis run; the exception leaves the constructor,
                 // so no parser object is returned.
                 row.Parse();
             }


        }







        /// <summary>
        /// Holds Parsed_Row objects, so callers cast each element.
        /// </summary>
        public ArrayList Items
        {
            get { return m_Parsed_Rows; }
        }





        /// <summary>
        /// One row of the query split, from left to right, into search words, left parentheses,
        /// property, operator, value, right parentheses, conjunction and, on a closing row, a
        /// location. All slots stay empty until Parse is called.
        /// </summary>
        public class Parsed_Row
        {
            string m_RowText = string.Empty;
            string m_SearchWords = String.Empty;
            string m_LeftParens = String.Empty;
            string m_Property = String.Empty;
            string m_Operator = String.Empty;
            string m_Value = String.Empty;
            string m_RightParens = String.Empty;
            string m_Conjunction = String.Empty;
            string m_Location = String.Empty;


    
            public Parsed_Row(string text)
            {
                m_RowText = text;
            }


            public string SearchWords 
            {
                get { return m_SearchWords; } 
            }

            public string LeftParenText
            { 
                get { return m_LeftParens; } 
            }

            public string PropertyName 
            {
                get { return m_Property; } 
            }

            public string Operator
            {
                get { return m_Operator; } 
            }

            public string ValueText 
            {
                get { return m_Value; } 
            }

            public string RightParenText 
            {
                get { return m_RightParens; }
            }

            /// <summary>
            /// AND or OR as typed, or "." when the row ends in a ')' run with no conjunction after
            /// it, or empty.
            /// </summary>
            public string Conjunction 
            {
                get { return m_Conjunction; } 
            }

            /// <summary>
            /// Empty, or " in " followed by the path, so it begins with a space.
            /// </summary>
            public string Location 
            {
                get { return m_Location; } 
            }


            public void Parse()
             {
                 char[] seperator = { ' ', ':' };
                 ArrayList WorkColumns = new ArrayList();
                 ArrayList ParsedColumns = new ArrayList();
                 string[] textToParse;
                 string whole_quote;
                 Boolean inQuote;
                 int startQuote = 0;

                 string workText = string.Empty;
                 string parsedText = string.Empty;


                 // Spaces and colons both separate tokens, so "author:=smith" gives "author" and
                 // "=smith". The colon of a drive letter is lost here too and is rejoined near the
                 // end.
                 textToParse = m_RowText.Split(seperator, StringSplitOptions.RemoveEmptyEntries);

                 // Find " Quotes"
                 whole_quote = string.Empty;
                 inQuote = false;
                 startQuote = 0;

                 // Rebuilds quoted phrases that the split broke apart, joining their tokens with
                 // single spaces, so a colon inside quotes becomes a space. Text before an opening
                 // quote or after a closing quote becomes its own column, which may be empty.
                 for (int i = 0; i < textToParse.Length; i++)
                 {
                     if ((startQuote = textToParse[i].IndexOf('"')) == -1)
                     {
                         if (inQuote)
                         {
                             whole_quote = whole_quote + ' ' + textToParse[i];
                         }
                         else
                         {
                             WorkColumns.Add(textToParse[i]);
                         }
                     }
                     else
                     {
                         if (!inQuote)
                         {
                             if (startQuote > 0)
                             {
                                 WorkColumns.Add(textToParse[i].Substring(0, startQuote));
                             }
                             inQuote = true;
                             whole_quote = textToParse[i].Substring(startQuote);
                             // A phrase that closes in the same token is added at once, with the
                             // text after its closing quote as its own column, so `"a=b")` gives
                             // `"a=b"` and `)`.
                             int endQuote = whole_quote.IndexOf('"', 1);
                             if (endQuote > -1)
                             {
                                 inQuote = false;
                                 WorkColumns.Add(whole_quote.Substring(0, endQuote + 1));
                                 WorkColumns.Add(whole_quote.Substring(endQuote + 1));
                             }
                         }
                         else
                         {
                             if (startQuote > 0)
                             {
                                 whole_quote = whole_quote + ' ' + textToParse[i].Substring(0, startQuote + 1);
                             }
                             else
                             {
                                 // A token that starts with the closing quote adds just that
                                 // quote, with no space. So `"big "`, split into `"big` and `"`,
                                 // rejoins as `"big"`.
                                 whole_quote += textToParse[i].Substring(0, 1);
                             }

                             inQuote = false;
                             WorkColumns.Add(whole_quote);

                             if (startQuote < textToParse[i].Length)
                             {
                                 WorkColumns.Add(textToParse[i].Substring(startQuote + 1));
                             }
                         }
                     }
                 }



                 // Turns each column into one or more ParsedColumns entries. A quoted phrase stays
                 // whole. Otherwise a leading operator, then a leading '(' run, then a leading ')'
                 // run and a trailing ')' run are split off, and what is left is kept. Empty
                 // columns add nothing, so no entry is ever empty.
                 for (int i = 0; i < WorkColumns.Count; i++)
                 {
                     workText = WorkColumns[i] as String;

                     // Is it a "Quote" ?
                     if (workText.Length > 0)
                     {
                         if (workText.Substring(0, 1) == "\"")
                         {
                             ParsedColumns.Add(workText);
                             workText = string.Empty;
                         }
                     }


                     // Look for multi char operators
                     if (workText.Length > 1)
                     {
                         // Two-character operators are tested before single ones, so "<=" is not
                         // split into "<" and "=". A single operator can still follow, as in "<>="
                         // giving "<>" and "=".
                         if (workText.Substring(0, 2) == "<>" || workText.Substring(0, 2) == "<=" || workText.Substring(0, 2) == ">="
                             || workText.Substring(0, 2) == "~<" || workText.Substring(0, 2) == "~>" || workText.Substring(0, 2) == "~="
                             || workText.Substring(0, 2) == "~!"
                             || workText.Substring(0, 2) == "$=" || workText.Substring(0, 2) == "$<")
                         {
                             ParsedColumns.Add(workText.Substring(0, 2));
                             workText = workText.Substring(2);
                         }
                     }

                     // Look for single char operators
                     if (workText.Length > 0)
                     {
                         if (workText.Substring(0, 1) == "=" || workText.Substring(0, 1) == ">" || workText.Substring(0, 1) == "<"
                             || workText.Substring(0, 1) == "~")
                         {
                             ParsedColumns.Add(workText.Substring(0, 1));
                             workText = workText.Substring(1);
                         }
                     }


                     // Look for Left Parenthesis
                     if (workText.Length > 0)
                     {
                         if (workText.Substring(0, 1) == "(")
                         {
                             // Splits at the last '(' of the column, so "((a" gives "((" and "a".
                             // Any other character before that '(' stays in the first part and is
                             // rejected later as a bad left parenthesis.
                             ParsedColumns.Add(workText.Substring(0, workText.LastIndexOf('(') + 1));
                             workText = workText.Substring(workText.LastIndexOf('(') + 1);
                         }
                     }



                     // Look for Right Parenthesis
                     if (workText.Length > 0)
                     {
                         if (workText.Substring(0, 1) == ")")
                         {
                             ParsedColumns.Add(workText.Substring(0, workText.LastIndexOf(')') + 1));
                             workText = workText.Substring(workText.LastIndexOf(')') + 1);
                         }


                         //Look for Right Parenthesis in the middle
                         if (workText.Length > 0)
                         {
                             // Splits the trailing ')' run off a word, so "doc)" gives "doc" and ")",
                             // and "doc))" gives "doc" and "))".
                             if (workText.IndexOf(')') > 0)
                             {
                                 ParsedColumns.Add(workText.Substring(0, workText.IndexOf(')')));
                                 ParsedColumns.Add(workText.Substring(workText.IndexOf(')'), workText.LastIndexOf(')') - workText.IndexOf(')') + 1));
                                 workText = workText.Substring(workText.LastIndexOf(')') + 1);
                             }

                         }


                         if (workText.Length > 0)
                         {
                             ParsedColumns.Add(workText);
                         }
                     }
                 }




                 workText = string.Empty;
                 parsedText = string.Empty;

                 // Fills the slots from the right. Until a conjunction is set, entries go to
                 // Location; AND or OR in any case sets the conjunction, and a ')' run sets "."
                 // and the right parentheses. After that, entries go to Value until an operator is
                 // met, then one goes to Property, one to LeftParens, and all the rest to
                 // SearchWords. "(", "author", "=", "smith", ")", "AND" gives LeftParens "(",
                 // Property "author", Operator "=", Value "smith", RightParens ")", Conjunction
                 // "AND".
                 for (int i = ParsedColumns.Count - 1; i >= 0; i--)
                 {
                     parsedText = ParsedColumns[i] as String;


                     if (String.IsNullOrEmpty(m_Conjunction))
                     {
                         if (parsedText.ToUpper() == "AND" || parsedText.ToUpper() == "OR")
                         {
                             m_Conjunction = parsedText;
                         }
                         else if (parsedText[0] == ')')
                         {
                             m_Conjunction = ".";
                             m_RightParens = parsedText;
                         }
                         else if (String.IsNullOrEmpty(m_Location))
                         {
                             m_Location = parsedText;
                         }
                         else
                         {
                             m_Location = parsedText + ' ' + m_Location;
                         }
                     }

                     else if (String.IsNullOrEmpty(m_Operator))
                     {
                         if (IsOperator(parsedText))
                         {
                             m_Operator = parsedText;
                         }
                         else if (parsedText[0] == ')')
                         {
                             m_RightParens = parsedText;
                         }
                         else if (String.IsNullOrEmpty(m_Value))
                         {
                             // A row with no operator collects all its words here, so "foo bar
                             // AND" gives Value "foo bar" and leaves Property empty.
                             m_Value = parsedText;
                         }
                         else
                         {
                             m_Value = parsedText + ' ' + m_Value;
                         }
                     }

                     else if (String.IsNullOrEmpty(m_Property))
                     {
                         m_Property = parsedText;
                     }

                     else if (String.IsNullOrEmpty(m_LeftParens))
                     {
                         // A word landing here that is not a '(' run makes the check below throw.
                         // So "hello author:=x AND" fails, while "hello (author:=x) AND" puts
                         // "hello" in SearchWords.
                         m_LeftParens = parsedText;
                     }
                     else if (String.IsNullOrEmpty(m_SearchWords))
                     {
                         m_SearchWords = parsedText;
                     }
                     else
                     {
                         m_SearchWords = parsedText + ' ' + m_SearchWords;
                     }
                 }


                 // Each slot may hold only its own parenthesis character, and an empty slot
                 // passes. "a)b)" splits into "a" and ")b)", and the second fails the
                 // right-parenthesis check.
                 for (int i = 0; i < m_LeftParens.Length; i++)
                 {
                     if (m_LeftParens[i] != '(')
                     {
                         throw new Exception("Bad Left Parenthesis");
                     }
                 }

                 for (int i = 0; i < m_RightParens.Length; i++)
                 {
                     if (m_RightParens[i] != ')')
                     {
                         throw new Exception("Bad Right Parenthesis");
                     }
                 }



                 if (m_Value != string.Empty)
                 {
                     // Quote marks become spaces and the ends are trimmed, so `"big data"` is
                     // stored as `big data`.
                     m_Value = m_Value.Replace('"', ' ').Trim();
                 }

                 // Only a row with text after its last ')' gets here. For "(author:=smith) in
                 // C:\Docs" the columns after ")" are "in", "C" and "\Docs", collected as "in C
                 // \Docs".
                 if (m_Location != string.Empty)
                 {
                     // The first three characters of the collected location ("in ") are dropped,
                     // or all of a shorter one.
                     m_Location = m_Location.Substring(Math.Min(3, m_Location.Length)).Replace('"', ' ').Trim();

                     //If this is a drive path missing a trailing slash
                     if (m_Location.Length > 2 && m_Location.Substring(1, 1) == " " && m_Location.Substring(2, 1) == "\\")
                     {
                         // Rejoins a drive letter split at its colon, so "C \Docs" becomes
                         // "C:\Docs".
                         m_Location = m_Location.Substring(0, 1) + ':' + m_Location.Substring(2);
                     }

                     // The stored location keeps a leading space, as in " in C:\Docs".
                     m_Location = " in " + m_Location;
                 }
             }

             /// <summary>
             /// Accepts exactly the thirteen operators that the column loop splits off; anything
             /// else counts as a word or value.
             /// </summary>
             private Boolean IsOperator(string s)
             {
                 if (s == "<>") return true;
                 if (s == "<=") return true;
                 if (s == ">=") return true;
                 if (s == "~<") return true;
                 if (s == "~>") return true;
                 if (s == "~=") return true;
                 if (s == "~!") return true;
                 if (s == "$=") return true;
                 if (s == "$<") return true;
                 if (s == "=") return true;
                 if (s == "<") return true;
                 if (s == ">") return true;
                 if (s == "~") return true;
                 return false;
             }

        }



    }



}
