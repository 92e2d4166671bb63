namespace Cascade.Model
{
    /// <summary>
    /// Settings shared by the program's serialized files.
    /// </summary>
    public static class CoreConfig
    {
        /// <summary>
        /// XML namespace of the elements of the program's test plan files.
        /// </summary>
        public const string NAMESPACE = "urn:cascade";
    }
}
