using Pelvedor;
using System.Reflection;
using System.Runtime.Versioning;

[assembly: AssemblyVersion("0.6.2096.27730")]
