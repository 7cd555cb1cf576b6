using System;
using System.Collections.Generic;

namespace SearchAssist
{
    /// <summary>
    /// One property that the property combo boxes list: its canonical name, such as System.Kind,
    /// the name they show, and the kinds it belongs to, which smart selection filters on.
    /// </summary>
    public class File_PropertyInfo
    {
        private String m_PropertyName;
        private String m_DisplayName;
        public List<String> forKinds;

        public File_PropertyInfo(String propertyName, String displayName, List<String> forKinds)
        {
            m_PropertyName = propertyName;
            m_DisplayName = displayName;
            this.forKinds = forKinds;
        }

        public String PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }

        public String DisplayName
        {
            get
            {
                return m_DisplayName;
            }
        }
    }
}
