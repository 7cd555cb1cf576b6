// Stand-in for the Windows property system component (MSWFilePropertiesLib), which exists on
// Windows only. Only the members that File_Properties calls are here. The property descriptions
// come from FileProperties.txt beside this assembly, one property a line; an unknown name throws,
// as the real component fails. File values are read from the file behind a file: URL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace MSWFilePropertiesLib
{
    public class FileProperty_SystemClass
    {
        /// <summary>
        /// One line of the data file: canonical name, display name, display type, relative
        /// description type, search flags, prompt, then value=text pairs, separated by tabs.
        /// </summary>
        private class PropertyDescription
        {
            public string m_CanonicalName;
            public string m_DisplayName;
            public uint m_DisplayType;
            public uint m_RelativeDescriptionType;
            public uint m_SearchFlags;
            public string m_Prompt;
            public List<string> m_Values = new List<string>();
            public List<string> m_ValueTexts = new List<string>();
        }

        private List<PropertyDescription> m_Descriptions = new List<PropertyDescription>();

        public FileProperty_SystemClass()
        {
            string folder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            foreach (string line in File.ReadAllLines(Path.Combine(folder, "FileProperties.txt")))
            {
                if ((line.Trim() == String.Empty) || line.StartsWith("#"))
                {
                    continue;
                }

                string[] fields = line.Split('\t');
                PropertyDescription d = new PropertyDescription();
                d.m_CanonicalName = fields[0];
                d.m_DisplayName = fields[1];
                d.m_DisplayType = UInt32.Parse(fields[2], CultureInfo.InvariantCulture);
                d.m_RelativeDescriptionType = UInt32.Parse(fields[3], CultureInfo.InvariantCulture);
                d.m_SearchFlags = UInt32.Parse(fields[4], CultureInfo.InvariantCulture);
                d.m_Prompt = fields[5];
                for (int i = 6; i < fields.Length; i++)
                {
                    int eq = fields[i].IndexOf('=');
                    d.m_Values.Add(fields[i].Substring(0, eq));
                    d.m_ValueTexts.Add(fields[i].Substring(eq + 1));
                }
                m_Descriptions.Add(d);
            }
        }

        private PropertyDescription Find(string name)
        {
            foreach (PropertyDescription d in m_Descriptions)
            {
                if (d.m_CanonicalName == name)
                {
                    return d;
                }
            }
            throw new ArgumentException("Unknown property: " + name);
        }

        public uint GetPropertyDescriptionCount()
        {
            return (uint)m_Descriptions.Count;
        }

        public string GetCanonicalName(uint index)
        {
            return m_Descriptions[(int)index].m_CanonicalName;
        }

        public uint GetSearchFlags(string name)
        {
            return Find(name).m_SearchFlags;
        }

        public string GetDisplayName(string name)
        {
            return Find(name).m_DisplayName;
        }

        public uint GetDisplayType(string name)
        {
            return Find(name).m_DisplayType;
        }

        public uint GetRelativeDescriptionType(string name)
        {
            return Find(name).m_RelativeDescriptionType;
        }

        public string GetPrompt(string name)
        {
            return Find(name).m_Prompt;
        }

        public uint GetPosbValuesCount(string name)
        {
            return (uint)Find(name).m_Values.Count;
        }

        public string GetPosbValue(string name, uint index)
        {
            return Find(name).m_Values[(int)index];
        }

        public string GetPosbValueText(string name, uint index)
        {
            return Find(name).m_ValueTexts[(int)index];
        }

        /// <summary>
        /// Reads the name, size, dates, extension or folder of the file behind a file: URL, such as
        /// file:C:/docs/a.txt. Anything it cannot read gives an empty string.
        /// </summary>
        public string GetFilePropertyValue(string url, string name)
        {
            if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                return String.Empty;
            }

            string path = url.Substring(5);
            if (path.StartsWith("///"))
            {
                path = path.Substring(2);
            }

            FileInfo fi = new FileInfo(path);
            if (!fi.Exists)
            {
                return String.Empty;
            }

            switch (name)
            {
                case "System.FileName":
                case "System.ItemNameDisplay":
                    return fi.Name;
                case "System.Size":
                    return fi.Length.ToString(CultureInfo.InvariantCulture);
                case "System.DateModified":
                    return fi.LastWriteTime.ToString();
                case "System.DateCreated":
                    return fi.CreationTime.ToString();
                case "System.DateAccessed":
                    return fi.LastAccessTime.ToString();
                case "System.FileExtension":
                    return fi.Extension;
                case "System.ItemFolderPathDisplay":
                    return fi.DirectoryName;
                case "System.ItemFolderNameDisplay":
                    return fi.Directory.Name;
                case "System.ItemPathDisplay":
                    return fi.FullName;
            }
            return String.Empty;
        }
    }
}
