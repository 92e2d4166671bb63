using System.Reflection;

/// <summary>
/// The method a signature is resolved for (TypeResolver reads its generic arguments).
/// </summary>
internal sealed class MethodEntry
{
    public MethodBase Method;
}

/// <summary>
/// A type of this assembly, by which TypeResolver knows the assembly's own name.
/// </summary>
internal sealed class AssemblyAnchor
{
}
