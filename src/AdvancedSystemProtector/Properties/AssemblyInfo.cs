using System.Reflection;
using System.Runtime.InteropServices;

// The program's details; cGlobal, CUtils and the browser cleaner read the product name,
// company, description, copyright and file version from these attributes.
[assembly: AssemblyTitle("AdvancedSystemProtector")]
[assembly: AssemblyDescription("Advanced System Protector")]
[assembly: AssemblyCompany("Advanced System Protector")]
[assembly: AssemblyProduct("Advanced System Protector")]
[assembly: AssemblyCopyright("Copyright © Advanced System Protector")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
