using System;

namespace SearchAssist
{
    /// <summary>
    /// One file type known to the shell: its extension, such as .txt, its description and its
    /// icon index.
    /// </summary>
    public class Shell_TypeInfo
    {
        private String m_Extension;
        private String m_Description;
        private int m_Icon;

        public Shell_TypeInfo(String extension, String description, int icon)
        {
            m_Extension = extension;
            m_Description = description;
            m_Icon = icon;
        }

        public String Extension
        {
            get
            {
                return m_Extension;
            }
        }

        public String Description
        {
            get
            {
                return m_Description;
            }
        }
    }
}
