using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.4.220.64166")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets the configuration for the build.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Gets the full SemVer 2.0 of this build, or an empty string if unavailable.
    /// <para>Declared in 'Ixdalin.OSS-SO.Infrastructure/version.json'.</para>
    /// </summary>
    internal const string AssemblyInformationalVersion = "4.0.71+6bcc1e8442";

    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "Ixdalin.OSS-SO.Infrastructure";

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "Ixdalin.OSS-SO.Infrastructure";

    /// <summary>
    /// The version of the assembly as specified in [AssemblyFileVersion], without build version, e.g. "1.2.3.0".
    /// <para>Declared in 'Ixdalin.OSS-SO.Infrastructure/version.json'.</para>
    /// </summary>
    internal const string AssemblyVersion = "4.0.71.52331";

    /// <summary>
    /// The full SemVer1 compliant version of this assembly (with build version), e.g. "1.2.3.123".
    /// <para>Declared in 'Ixdalin.OSS-SO.Infrastructure/version.json'.</para>
    /// </summary>
    internal const string AssemblyFileVersion = "4.0.71.52331";

    /// <summary>
    /// The full 40-character Git commit hash if available in this build, or an empty string.
    /// </summary>
    internal const string GitCommitId = "6bcc1e8442a193a770118ff51bc99b36f9bdce3c";

    /// <summary>
    /// The UTC date of the Git commit if available in this build, or <see cref="DateTime.MinValue"/>.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(637745579440000000, DateTimeKind.Utc);

    /// <summary>
    /// Indicates whether the build was characterized as a prerelease by MSBuild.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Indicates whether the build was characterized as a public release by MSBuild.
    /// </summary>
    internal const bool IsPublicRelease = false;

    /// <summary>
    /// The default namespace.
    /// </summary>
    internal const string RootNamespace = "Ixdalin.OSSSO.Infrastructure";
}
