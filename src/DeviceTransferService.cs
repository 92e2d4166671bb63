using System.IO;
using System.Reflection;

internal sealed partial class DeviceTransferService
{
    /// <summary>
    /// Returns an in-memory copy of the resource; the caller owns the returned stream.
    /// </summary>
    private MemoryStream LoadResourceStream(string resourceName)
    {
        Assembly assembly = AssemblyProvider.GetAssembly();
        // The given name is only a suffix; a prefix is added before the lookup.
        Stream resourceStream = ResourceLoader2.GetResourceStream(assembly, StringJoiner.Concat(StringTable.Get(20832), resourceName));
        MemoryStream memoryStream = MemoryStreamFactory.Create();
        StreamCopier.Copy(resourceStream, memoryStream);
        // The copy leaves the position at the end, so it is reset before returning.
        StreamPositioner.SetPosition(memoryStream, EmbeddedData.GetInt(0));
        return memoryStream;
    }
}
