/*
 * Loads JSON files from two folders, the user folder and the result folder, into in-memory lists.
 * Each file is read whole into memory, parsed with LoadFromJSON and then rewritten to the same
 * path with SaveToJSON. The awaited Task.Run calls handle the files one after another, off the
 * calling thread. A file that fails to parse is logged and skipped, so one bad file does not stop
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

namespace Cascade.Model.Testplans
{
    public class CrManufacturerUser:CrManufacturer
    {
        public CrManufacturerUser():base()
        {
        }


        /// <summary>
        /// Only files whose contents parse to a CrManufacturer are kept, and the result holds each
        /// one's Injector rather than the manufacturer itself.
        /// </summary>
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            IFileIOProvider fp;
            List<ICrInjector> user_injectors;
            // A cached list is returned without rereading the folder, so files added later are not
            // picked up until InjectorsList is cleared.
            if (InjectorsList != null)
                return InjectorsList;

            fp = FileIOProvider.GetInstance();
            IEnumerable<string> user_paths = fp.GetFileList(CrInjector.GetCrJsonUserFolder(), @"*.json");
            user_injectors = new List<ICrInjector>();

            // Each Task.Run is awaited before the next path starts, so only one task adds to the
            // plain List at any moment.
            foreach (string p in user_paths)
                await System.Threading.Tasks.Task.Run(() =>
                {
                    CrInjector injector1 = null;
                    using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(fp.FileReadAllText(p))))
                    {
                        try
                        {
                            // If LoadFromJSON returns something other than a CrManufacturer, the
                            // cast throws InvalidCastException. The catch logs it like a parse
                            // error and skips that file.
                            CrManufacturer manid = (CrManufacturer)CrInjector.LoadFromJSON(stream);
                            if (manid != null)
                            {
                                injector1 = manid.Injector;
                                // The plan remembers its file, so an edit saves it back there.
                                injector1.FileName = p;
                                user_injectors.Add(injector1);
                                // The file is read whole first, so the injector can be written
                                // back to the same path in the current form.
                                CrInjector.SaveToJSON(injector1, p);

                            }
                        }
                        catch(Exception ex)
                        {
                            // Only the path and the exception message are logged, and the loop
                            // goes on with the next file.
                            ErrorLogger.Log("Cannot read " + p + ". " + ex.Message);
                        }
                    }
                }
                );

            // An empty folder yields an empty list, not null.
            return user_injectors;
        }
        /// <summary>
        /// Works like GetInjectorsList but reads the result folder, has no cached shortcut, so
        /// every call rereads the folder, and keeps whole manufacturers.
        /// </summary>
        public virtual async Task<IList<ICrManufacturer>> GetResultsList()
        {
            IFileIOProvider fp;
            List<ICrManufacturer> result_injectors;
            fp = FileIOProvider.GetInstance();
            IEnumerable<string> result_paths = fp.GetFileList(CrInjector.GetCrJsonResultFolder(), @"*.json");
            result_injectors = new List<ICrManufacturer>();

            foreach (string p in result_paths)
                await System.Threading.Tasks.Task.Run(() =>
                {
                    using (Stream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(fp.FileReadAllText(p))))
                    {
                        try
                        {
                            CrManufacturer manid = (CrManufacturer)CrInjector.LoadFromJSON(stream);
                            if (manid != null)
                            {
                                result_injectors.Add(manid);
                                // Only the manufacturer's Injector is written back, and no
                                // FileName is set on it here.
                                CrInjector.SaveToJSON(manid.Injector, p);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log("Cannot read " + p + ". " + ex.Message);
                        }
                    }
                }
                );

            return result_injectors;
        }
    }
}
