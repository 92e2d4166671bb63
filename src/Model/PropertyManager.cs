using System;

namespace Cascade.Model
{
    /// <summary>
    /// Properties of the running program.
    /// </summary>
    public class PropertyManager
    {
        public static PropertyManager Instance { get; } = new PropertyManager();

        /// <summary>
        /// The folder of the program's executable, ending in a path separator.
        /// </summary>
        public string ExecutableDirectory => AppDomain.CurrentDomain.BaseDirectory;
    }
}
