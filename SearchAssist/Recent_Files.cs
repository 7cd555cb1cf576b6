/*
 * Keeps the most-recently-used file list newest first, capped at s_RecentMAX and in step with the
 * s_RecentFiles setting. The constructor loads the saved paths. Each later insertion goes through
 * the InsertItem override, which moves the file to the front, renumbers the entries, trims the
 * list, saves it back to settings and raises a Reset CollectionChanged event.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace SearchAssist
{
    public class Recent_Files : Collection<Recent_File>, INotifyCollectionChanged
    {
        public Recent_Files()
        {
                SearchAssist.Properties.Settings MySettings = new Properties.Settings();
                if (MySettings.s_RecentFiles != null)
                {
                    int i = 0;
                    foreach (String RecentFile in MySettings.s_RecentFiles)
                    {
                        // Calling base.InsertItem bypasses the override, so loading keeps the
                        // saved order and does not save the settings again.
                        base.InsertItem(i,new Recent_File(RecentFile,i));
                        ++i;
                        if (i >= MySettings.s_RecentMAX)
                            break;
                    }
                }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Collection&lt;T&gt;.Add passes Count as the index, but this method ignores the index and
        /// always puts the item at position 0.
        /// </summary>
        protected override void InsertItem(int index, Recent_File item)	
        {
            SearchAssist.Properties.Settings MySettings = new Properties.Settings();

            {
                int i;

                for (i = 0; i < this.Count; ++i)
                {
                    // Paths are compared with case-sensitive string equality, so an existing entry
                    // for the same path is removed and then re-added at the front instead of being
                    // duplicated.
                    if (item.RecentFileFullPath == this.Items[i].RecentFileFullPath)
                    {
                        this.RemoveAt(i);
                        break;
                    }
                }
                
                    base.InsertItem(0, item);

                    {
                        // Example with a limit of 3: [a,b,c] plus b gives [b,a,c], and [d,b,a,c]
                        // is trimmed below to [d,b,a]. Only the first min(Count, limit) entries,
                        // which are the ones kept, are renumbered.
                        int x = (this.Count < MySettings.s_RecentMAX ? this.Count : MySettings.s_RecentMAX);

                        for (int j = 0; j < x; ++j)
                        {
                            this.Items[j].Position = j;
                        }
                    }

                    if (this.Count > MySettings.s_RecentMAX)
                    {
                        while (this.Count > MySettings.s_RecentMAX)
                        {
                            this.RemoveAt(MySettings.s_RecentMAX);
                        }
                    }

                    if (MySettings.s_RecentFiles == null)
                    {
                        MySettings.s_RecentFiles = new System.Collections.Specialized.StringCollection();
                    }
                    // The setting is rebuilt from the trimmed list and saved, so after an insert
                    // it matches the list.
                    MySettings.s_RecentFiles.Clear();
                    foreach(Recent_File Filename in this)
                    {
                        MySettings.s_RecentFiles.Add(Filename.RecentFileFullPath);
                    }
                    MySettings.Save();

                }
                                                
                // Use code below to create an Args that specifies the type of change for INotifyCollectionChanged
               
                    // Initialize a new instance of 'NotifyCollectionChangedEventArgs'
                    NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

                    RaiseCollectionChanged(args);

        }
    }
}
