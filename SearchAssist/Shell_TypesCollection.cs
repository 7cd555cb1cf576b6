using System;
using System.Collections.ObjectModel;

namespace SearchAssist
{
    /// <summary>
    /// The shell's file types, filled by the shell types loader thread and listed by
    /// BrowseFileTypesWindow.
    /// </summary>
    public class Shell_TypesCollection : Collection<Shell_TypeInfo>
    {
    }
}
