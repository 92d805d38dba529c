// ReSharper disable InconsistentNaming

using System.Runtime.CompilerServices;

[CompilerGenerated]
// ReSharper disable once CheckNamespace
internal class ProcessedByFody
{
    /// <summary>
    /// Versions of the weaver and Costura this program file was built with.
    /// </summary>
    internal const string FodyVersion = "6.0.5.0";
    internal const string Costura = "4.1.0.0";
}
