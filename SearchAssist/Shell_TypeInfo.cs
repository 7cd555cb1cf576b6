using System;

namespace SearchAssist
{
    /// <summary>
    /// One file type known to the shell: its extension, such as .txt, and its description. The
    /// loader hands the type's icon index too; nothing shows it, so it is not kept.
    /// </summary>
    public class Shell_TypeInfo
    {
        private String m_Extension;
        private String m_Description;

        public Shell_TypeInfo(String extension, String description, int icon)
        {
            m_Extension = extension;
            m_Description = description;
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
