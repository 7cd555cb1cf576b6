/*
 * Represents one recent-file entry: a full path plus its zero-based place in the list, with a
 * numbered menu label built from both. Setting any property raises PropertyChanged so bound views
 * refresh.
 */
using System;
using System.ComponentModel;

namespace SearchAssist
{
    public class Recent_File : INotifyPropertyChanged
    {
        private String m_RecentFileFullPath;
        private int m_pos;

        public Recent_File(String FullPathandName, int pos)
        {
            m_RecentFileFullPath = FullPathandName;
            m_pos = pos;
        }

        public String RecentFileFullPath
        {
            get
            {
                return m_RecentFileFullPath;
            }
            set
            {
                m_RecentFileFullPath = value;
                // Call RaisePropertyChanged whenever the property is updated
                RaisePropertyChanged("RecentFileFullPath");
            }
        }

        public String RecentFile
        {
            get
            {
                // Builds the label from the position and the text after the last backslash, e.g.
                // pos 0 and C:\Docs\a.txt give "_1. a.txt". With no backslash, LastIndexOf gives
                // -1, so the whole path is used. In WPF the leading underscore makes the digit an
                // access key.
                return "_" + (m_pos + 1) + ". " + m_RecentFileFullPath.Substring(m_RecentFileFullPath.LastIndexOf('\\') + 1).Trim();
            }
            // The assigned value is discarded; the setter only raises a change notification.
            set
            {
                // Call RaisePropertyChanged whenever the property is updated
                RaisePropertyChanged("RecentFile");
            }
        }

        public int Position 
        {
            get
            {
                return m_pos;
            }
            set
            {
                m_pos = value;
                // Call RaisePropertyChanged whenever the property is updated
                RaisePropertyChanged("Position");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(String Name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Name));
            }
        }

    }
}
