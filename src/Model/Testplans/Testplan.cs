using System.IO;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Reading a plan file chosen by the user (open, edit, import).
    /// </summary>
    public static class Testplan
    {
        /// <summary>
        /// The maker the file holds; a file that is not a plan throws with the reason.
        /// </summary>
        public static CrManufacturer FromStream(Stream stream)
        {
            CrManufacturer manufacturer = (CrManufacturer)CrInjector.LoadFromJSON(stream);
            if (manufacturer == null || manufacturer.Injector == null)
                throw new InvalidDataException("The file holds no test plan.");
            return manufacturer;
        }
    }
}
