using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Search Assist")]
[assembly: AssemblyDescription("Builds and runs Windows Search queries")]
[assembly: AssemblyProduct("Search Assist")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

[assembly: ComVisible(false)]

// LicenseCheck.GetTrialDaysLeft keys the trial on this Guid.
[assembly: Guid("6c1d2e55-93a4-4b8f-9f0e-3a7d52c4e1b9")]

// No ThemeInfo: the program has no theme dictionaries, and under Mono an assembly attribute of a
// WPF type makes every read of the assembly's attributes fail, the Guid above among them.

[assembly: InternalsVisibleTo("SearchAssist.Tests")]
