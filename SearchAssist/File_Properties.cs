/*
 * Builds, through one COM property-system wrapper, the shared property list
 * MainWindow.m_CurrentPropertyList and turns user-typed values into query text. The constructor
 * walks the property descriptions by index and registers those flagged as columns, tagging each
 * with kind names taken from its canonical name. AddPropertiesFromShellKindString later attaches a
 * kind to a list of properties, registering any not yet present. FormatTextForAQS chains
 * enumerated-value lookup, size and duration conversion, then quoting. GetPreviewPropertyValues
 * reads up to eight labelled values for one item.
 */
using System;
using System.Collections.Generic;

namespace SearchAssist
{
    public class File_Properties
    {
        #region Property Flag Enums

        /// <summary>
        /// Bit flags that may be combined in one value; AddProperty tests only PDSIF_ISCOLUMN and
        /// ignores the rest.
        /// </summary>
        public enum PROPDESC_SEARCHINFO_FLAGS : ulong
        {
            PDSIF_DEFAULT = 0,
            PDSIF_ININVERTEDINDEX = 1,
            PDSIF_ISCOLUMN = 2,
            PDSIF_ISCOLUMNSPARSE = 4,
            PDSIF_ALWAYSINCLUDE = 8,
        }

        public enum PROPDESC_DISPLAYTYPE : ulong
        {
            PDDT_STRING = 0,
            PDDT_NUMBER = 1,
            PDDT_BOOLEAN = 2,
            PDDT_DATETIME = 3,
            PDDT_ENUMERATED = 4,
        }

        /// <summary>
        /// FormatTextForAQS acts on only two of these values, PDRDT_SIZE and PDRDT_DURATION; the
        /// others leave the text unchanged.
        /// </summary>
        enum PROPDESC_RELATIVEDESCRIPTION_TYPE : ulong
        {
            PDRDT_GENERAL = 0,
            PDRDT_DATE = 1,
            PDRDT_SIZE = 2,
            PDRDT_COUNT = 3,
            PDRDT_REVISION = 4,
            PDRDT_LENGTH = 5,
            PDRDT_DURATION = 6,
            PDRDT_SPEED = 7,
            PDRDT_RATE = 8,
            PDRDT_RATING = 9,
            PDRDT_PRIORITY = 10,
        }

        #endregion

        /// <summary>
        /// Created together with the object, so constructing File_Properties needs the COM class to
        /// be creatable; every method below goes through this one instance.
        /// </summary>
        private MSWFilePropertiesLib.FileProperty_SystemClass m_comFPS = new MSWFilePropertiesLib.FileProperty_SystemClass();

        #region Class Constructor

        public File_Properties()
        {
            // Descriptions are addressed by index from 0 to count minus 1.
            uint x = m_comFPS.GetPropertyDescriptionCount();

            for (uint i = 0; i < x; ++i)
            {
                // An exception for one index is swallowed so the remaining descriptions still
                // load.
                try
                {
                    string propName = m_comFPS.GetCanonicalName(i);

                    AddProperty(propName);
                }
                catch (System.Exception)
                {
                }
            }

        }

        /// <summary>
        /// Returns null when the property is not flagged as a column, has an empty display name, or
        /// any call throws. Example: canonical name "System.Music.Artist" with display name
        /// "Artist" gives kind "Music", name "Artist (Music)" and kinds {"music"}; "System.Size"
        /// with display name "Size" gives kind "System", name "Size (Default)" and kinds
        /// {"default", "system"}.
        /// </summary>
        private File_PropertyInfo AddProperty(string canon)
        {
            PROPDESC_SEARCHINFO_FLAGS searchFlags = PROPDESC_SEARCHINFO_FLAGS.PDSIF_DEFAULT;
            File_PropertyInfo myProp = null;

            try
            {
                searchFlags = (PROPDESC_SEARCHINFO_FLAGS)m_comFPS.GetSearchFlags(canon);

                if ((searchFlags & PROPDESC_SEARCHINFO_FLAGS.PDSIF_ISCOLUMN) == PROPDESC_SEARCHINFO_FLAGS.PDSIF_ISCOLUMN)
                {
                    string name = m_comFPS.GetDisplayName(canon);
                    string kind = string.Empty;

                    if (!string.IsNullOrEmpty(name))
                    {
                        kind = ParseKindFromCanonicalName(canon);

                        List<string> kindNames = new List<string>();

                        // The lowered kind is added in both branches, so default properties carry
                        // "default" plus their own kind.
                        if (IsNameDefault(name, canon))
                        {
                            name += " (Default)";
                            kindNames.Add("default");
                        }
                        else
                        {
                            name += " (" + kind + ")";
                        }

                        kindNames.Add(kind.ToLower());
                        AddHardCodedKinds(kind, kindNames);

                        myProp = new File_PropertyInfo(canon, name, kindNames);

                        // The new instance is returned even when the list check finds an equal
                        // entry and nothing is added.
                        if (!MainWindow.m_CurrentPropertyList.Contains(myProp))
                            MainWindow.m_CurrentPropertyList.Add(myProp);
                    }
                }
            }
            catch (System.Exception)
            {
            }


            return myProp;
        }

        /// <summary>
        /// Expects the kind before the first '-' and a ';'-separated property list after the first
        /// ':'. Example: "Doc-x:A;B" gives kind "Doc"; the first pass takes "A" and leaves "B", the
        /// second finds no ';' and takes "B", then the list is empty and the loop ends. With no '-'
        /// Substring throws; with no ':' the whole string is treated as the list.
        /// </summary>
        public void AddPropertiesFromShellKindString(string s)
        {
            string kind = s.Substring(0, s.IndexOf('-'));
            string props = s.Substring((s.IndexOf(':') + 1));
            int index = 0;

            File_PropertyInfo myProp = null;

            // IndexOf runs first in the condition, so index is refreshed on every pass before the
            // branch below uses it.
            while (((index = props.IndexOf(';')) > -1) || (props != string.Empty))
            {
                string findProp = string.Empty;

                if (index > -1)
                {
                    findProp = props.Substring(0, index);
                }
                else
                {
                    findProp = props;
                }

                myProp = FindProperty(findProp);

                if (myProp != null)
                {
                    // Kinds are stored lowered and added once, so repeating the same kind string
                    // adds no duplicates.
                    if (!myProp.forKinds.Contains(kind.ToLower()))
                        myProp.forKinds.Add(kind.ToLower());
                }
                else
                {
                    // A property not yet in the list is registered on demand; AddProperty returns
                    // null for non-column properties, which are then skipped.
                    myProp = AddProperty(findProp);
                    if (myProp != null)
                        if (!myProp.forKinds.Contains(kind.ToLower()))
                            myProp.forKinds.Add(kind.ToLower());
                }

                if (index > -1)
                {
                    props = props.Substring(index + 1);
                }
                else
                    props = string.Empty;
            }
        }

        /// <summary>
        /// True only for an exact, case-sensitive match with one of the fixed display names;
        /// System.ItemType is excluded before that test.
        /// </summary>
        private bool IsNameDefault(string name, string canon)
        {
            if (canon == "System.ItemType")
                return false;

            if ((name == "Folder") || (name == "Filename") || (name == "Date modified") ||
                (name == "Kind") || (name == "Kinds") || (name == "Size") || (name == "Type") ||
                (name == "Subject"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Linear search of the shared list by PropertyName; the first match wins, null if none.
        /// </summary>
        private File_PropertyInfo FindProperty(string prop)
        {
            foreach (File_PropertyInfo myprop in MainWindow.m_CurrentPropertyList)
            {
                if (myprop.PropertyName == prop)
                    return myprop;
            }

            return null;
        }

        /// <summary>
        /// Appends extra kind names by exact, case-sensitive match on the parsed kind; the checks
        /// are independent, so a kind matching one name gets each of its extra names once per call.
        /// </summary>
        private void AddHardCodedKinds(string name, List<string> names)
        {
            if (name == "Message")
            {
                names.Add("e-mail");
                names.Add("communication");
                names.Add("instantmessage");
            }

            if (name == "Software")
            {
                names.Add("program");
            }

            if (name == "History")
            {
                names.Add("webhistory");
            }

            if (name == "Video")
            {
                names.Add("movie");
            }

            if (name == "seachfolder")
            {
                names.Add("savedsearch");
            }

            if (name == "Link")
            {
                names.Add("feed");
                names.Add("communication");
            }

            if (name == "Calendar")
            {
                names.Add("communication");
            }

            if (name == "Journal")
            {
                names.Add("communication");
            }
        }

        /// <summary>
        /// Returns the segment between the first and second dot, else the segment before the first
        /// dot. Example: "System.Music.Artist" gives "Music"; "System.Size" gives "System"; "A..B"
        /// has an empty middle and gives "A". A name with no dot makes Substring throw, which
        /// AddProperty's catch absorbs.
        /// </summary>
        private string ParseKindFromCanonicalName(string s)
        {

            string kind = string.Empty;
            string namesp = string.Empty;

            int length = 0;

            kind = s.Substring(0, s.IndexOf('.'));

            // Second dot index minus first dot index minus one; with no second dot IndexOf yields
            // -1, so the length is negative and the fallback is used.
            if ((length = (s.IndexOf('.', s.IndexOf('.') + 1) - s.IndexOf('.') - 1)) > 0)
            {
                namesp = s.Substring(s.IndexOf('.') + 1, length);
            }
            else
            {
                namesp = kind;
            }

            return namesp;
        }

        #endregion

        #region Sizes, Durations

        /// <summary>
        /// Strips one trailing B, then scales a trailing K, M or G by powers of 1000 and truncates
        /// to a whole number. Example: "1.5 MB" becomes "1.5 M", then 1.5 × 1000 × 1000 =
        /// "1500000". Text with no unit letter is returned with only the B removed, so "200B" gives
        /// "200". Convert.ToDecimal uses the current culture's number format.
        /// </summary>
        public string FormatSize(string s)
        {
            decimal num = 0;
            string text = s;

            // A number that does not convert, or a unit with no number, is passed on as typed.
            try
            {
                // An empty string makes Substring throw here, and the catch returns the original
                // text; a value too large for long throws on the cast and is handled the same way.
                if ((s.Substring(s.Length - 1, 1) == "B") || (s.Substring(s.Length - 1, 1) == "b"))
                        s = s.Substring(0, s.Length - 1).Trim();

                if ((s.Substring(s.Length - 1, 1) == "K") || (s.Substring(s.Length - 1, 1) == "k"))
                {
                    num = System.Convert.ToDecimal(s.Substring(0, s.Length - 1).Trim());
                    num = num * 1000;
                    return ((long)num).ToString();
                }
                else if ((s.Substring(s.Length - 1, 1) == "M") || (s.Substring(s.Length - 1, 1) == "m"))
                {
                    num = System.Convert.ToDecimal(s.Substring(0, s.Length - 1).Trim());
                    num = num * 1000 * 1000;
                    return ((long)num).ToString();
                }
                else if ((s.Substring(s.Length - 1, 1) == "G") || (s.Substring(s.Length - 1, 1) == "g"))
                {
                    num = System.Convert.ToDecimal(s.Substring(0, s.Length - 1).Trim());
                    num = num * 1000 * 1000 * 1000;
                    return ((long)num).ToString();
                }
            }
            catch (System.Exception)
            {
                return text;
            }

            return s;
        }

        /// <summary>
        /// Converts "h:m:s" into 100-nanosecond units. Example: "1:30:15" gives (3600 + 1800 + 15)
        /// × 10000000 = 54150000000. The first field is always hours, so "5:30" means 5 h 30 min.
        /// Text with no ':' or a non-numeric field is returned unchanged.
        /// </summary>
        public string FormatDuration(string s)
        {
            long num = 0;
            long hrs = 0;
            long min = 0;
            long sec = 0;
            long index = 0;

            long ret = 0;
            string text = s;

            if (s.IndexOf(':') == -1)
                return s;

            // At most four fields are parsed; a fourth must be numeric but its value is not
            // stored.
            while ((s != string.Empty) && (index < 4))
            {
                try
                {
                    if (s.IndexOf(':') > -1)
                    {
                        num = System.Convert.ToInt64(s.Substring(0, s.IndexOf(':')));
                    }
                    else
                    {
                        num = System.Convert.ToInt64(s);
                    }
                }
                catch
                {
                    return text;
                }

                index++;
                switch (index)
                {
                    case 1:
                        hrs = num;
                        break;
                    case 2:
                        min = num;
                        break;
                    case 3:
                        sec = num;
                        break;
                }
                if ((s.IndexOf(':') == -1) || ((s.IndexOf(':') + 1) > s.Length))
                    s = string.Empty;
                else
                    s = s.Substring(s.IndexOf(':') + 1);

            }

            // Hours above 24 or minutes or seconds above 60 make the original text come back
            // instead of a number.
            if ((hrs > 24) || (min > 60) || (sec > 60))
                return text;
            else
                ret = (((hrs * 3600) + (min * 60) + sec) * 10000000); // get it to 100 nanosecond intervals.

            return ret.ToString();
        }

        #endregion

        #region Windows Search property methods

        public PROPDESC_DISPLAYTYPE GetPropertyDisplayType(string name)
        {
            return (PROPDESC_DISPLAYTYPE)m_comFPS.GetDisplayType(name);
        }

        private PROPDESC_RELATIVEDESCRIPTION_TYPE GetPropertyRelativeDescriptionType(string name)
        {
            return (PROPDESC_RELATIVEDESCRIPTION_TYPE)m_comFPS.GetRelativeDescriptionType(name);
        }

        public string GetToolTipForProperty(string name)
        {
            return m_comFPS.GetPrompt(name);
        }

        /// <summary>
        /// Appends the display texts of the property's possible values to the caller's list,
        /// keeping what it already holds.
        /// </summary>
        public void GetValuesForProperty(string name, ref List<string> PropertyValues)
        {
            ulong count = m_comFPS.GetPosbValuesCount(name);
            ulong j = 0;

            for (j = 0; j < count; ++j)
            {
                PropertyValues.Add(m_comFPS.GetPosbValueText(name, (uint)j));
            }
        }

        /// <summary>
        /// Linear scan mapping a stored value to its display text; returns the input unchanged when
        /// no stored value matches. FlipEnumeratedToValue below does the reverse mapping.
        /// </summary>
        public string FlipEnumeratedToText(string name, string v)
        {
            ulong count = m_comFPS.GetPosbValuesCount(name);
            ulong j = 0;
            string s = string.Empty;

            for (j = 0; j < count; ++j)
            {
                s = m_comFPS.GetPosbValue(name, (uint)j);
                if (s == v)
                {
                    return m_comFPS.GetPosbValueText(name, (uint)j);
                }
            }

            return v;
        }

        private string FlipEnumeratedToValue(string name, string t)
        {
            ulong count = m_comFPS.GetPosbValuesCount(name);
            ulong j = 0;
            string s = string.Empty;

            for (j = 0; j < count; ++j)
            {
                s = m_comFPS.GetPosbValueText(name, (uint)j);
                if (s == t)
                {
                    return m_comFPS.GetPosbValue(name, (uint)j);
                }
            }

            return t;
        }

        /// <summary>
        /// With n set to "n/a" only the quoting step runs. The enumerated lookup runs first, so a
        /// display label is turned into its stored value before size or duration conversion.
        /// Duration conversion is also applied to two named properties whatever their relative
        /// type. If the text holds a space or one of the listed operator characters, only the
        /// missing quote ends are added, so John Smith becomes "John Smith". An empty string skips
        /// quoting because IndexOfAny returns -1.
        /// </summary>
        public string FormatTextForAQS(string s, string n)
        {
            // This return bypasses quoting even though the text contains a space.
            if (n == "System.Kind" && s == "Saved Search")
                return s;

            if (n != "n/a")
            {
                PROPDESC_DISPLAYTYPE t = GetPropertyDisplayType(n);

                if (t == PROPDESC_DISPLAYTYPE.PDDT_ENUMERATED)
                {
                    s = FlipEnumeratedToValue(n, s);
                }

                PROPDESC_RELATIVEDESCRIPTION_TYPE r = GetPropertyRelativeDescriptionType(n);

                if (r == PROPDESC_RELATIVEDESCRIPTION_TYPE.PDRDT_SIZE)
                {
                    s = FormatSize(s);
                }

                if (r == PROPDESC_RELATIVEDESCRIPTION_TYPE.PDRDT_DURATION || n == "System.Media.Duration" || n == "System.Document.TotalEditingTime")
                {
                    s = FormatDuration(s);
                }
            }

            if (s.IndexOfAny(new char[] { ' ', '(', ')', '<', '>', '=', '~', '!', '$' }) > -1)
            {
                if (s[0] != '"')
                    s = '"' + s;

                if (s[s.Length - 1] != '"')
                    s = s + '"';
            }

            return s;
        }

        /// <summary>
        /// Eight empty strings are appended before filling, so indexes 0 to 7 exist; filling writes
        /// from index 0. The list after the first ':' is split on ';', a leading '*' is dropped,
        /// three date and size properties are skipped, and empty values use no slot. Filling stops
        /// after eight values.
        /// </summary>
        public void GetPreviewPropertyValues(string URL, string PrvProps, ref List<string> Values)
        {
            int index = 0;
            int count = 0;
            string currentPrv = string.Empty;
            string val;

            for (int i = 0; i < 8; i++)
            {
                Values.Add(string.Empty);
            }

            PrvProps = PrvProps.Substring(PrvProps.IndexOf(':') + 1);

            while (((index = PrvProps.IndexOf(';')) > -1 || (PrvProps != string.Empty)) && count < 8)
            {
                if (index > -1)
                {
                    currentPrv = PrvProps.Substring(0, index);
                }
                else
                {
                    currentPrv = PrvProps;
                }

                if (currentPrv.Substring(0, 1) == "*")
                {
                    currentPrv = currentPrv.Substring(1);
                }

                if (currentPrv != "System.Size" && currentPrv != "System.DateModified" && currentPrv != "System.DateAccessed")
                {
                    val = m_comFPS.GetFilePropertyValue(URL, currentPrv);

                    if (!string.IsNullOrEmpty(val))
                    {
                        // Each slot holds the property's display name and value joined by " : ".
                        Values[count] = m_comFPS.GetDisplayName(currentPrv) + " : " + val;
                        count++;
                    }
                }

                if (index > -1)
                {
                    PrvProps = PrvProps.Substring(index + 1);
                }
                else
                    PrvProps = string.Empty;
            }
        }

        #endregion
    }
}
