using System;
using System.Collections.ObjectModel;

namespace SearchAssist
{
    /// <summary>
    /// The properties that the property combo boxes list. Loader threads fill it, so it raises no
    /// change events; the combo boxes' views are refreshed by hand (RefreshPropertyCmbs).
    /// </summary>
    public class File_PropertyCollection : Collection<File_PropertyInfo>
    {
    }
}
