/*
 * Sets up the WPF application at start: it picks the UI culture from a stored "Mode" value or a
 * resource default, installs a handler that logs unhandled dispatcher exceptions and keeps the
 * application running, then initializes the software configuration with a file IO provider.
 */
using System;
using System.Linq;
using System.Windows;
using Cascade.Model;

namespace Cascade
{
    public partial class App : Application
    {
        internal static string EncodeText
            (string text)
        { 
            string result = ""; 
            string source = text; 
            int index = 0; 
            for (index = 0; index < source.Length; index ++) 
            { 
                char current = (char) (System.Linq.Enumerable.ElementAt(source, index) * EmbeddedData.GetInt(4)); 
                System.Linq.Enumerable.Append(result, current); 
            }; 
            return text; 
        } 
        internal static string DecodeText
            (string text)
        { 
            string result = ""; 
            string source = text; 
            int index = 0; 
            for (index = 0; index < source.Length; index ++) 
            { 
                char current = (char) (System.Linq.Enumerable.ElementAt(source, index) / EmbeddedData.GetInt(4)); 
                System.Linq.Enumerable.Append(result, current); 
            }; 
            return text; 
        } 
        public App()
        {
            Registry config = Registry.Instance;
            object savedCulture = config.get_value("Mode");
            // With no stored Mode value, the Settings_Name resource supplies the culture name;
            // otherwise the stored object's ToString result is used.
            string cultureName = savedCulture == null ? Cascade.Resources.Strings.Settings_Name : savedCulture.ToString();
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureName);
            Dispatcher.UnhandledException += AppDispatcherUnhandledException;
            // The folders the program works in are created on first start.
            SoftwareConfiguration.FileIOProvider = new FileIOProvider();
            // The provider is assigned first so that it is already set when Initialize runs.
            SoftwareConfiguration.Initialize();
        }

        void AppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            string handledMessage = Cascade.Resources.Strings.App_UnableToFind + e.Exception.Message;
            // Marking the exception handled stops WPF from shutting the application down, so it is
            // only logged.
            e.Handled = true;
            ErrorLogger.LogError(Cascade.Resources.Strings.App_FileNotFoundException + handledMessage);
        }
    }
}
