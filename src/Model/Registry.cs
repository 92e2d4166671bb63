using System;
using System.Linq;
using Microsoft.Win32;

namespace Cascade.Model
{
    /// <summary>
    /// A class to interact with the Windows registry
    /// </summary>
    public class Registry
    {
        // Private fields
        private RegistryKey RootKey = null;

        /// <summary>
        /// The one registry access the program shares.
        /// </summary>
        public static Registry Instance { get; } = new Registry();

        // Constructor
        public Registry()
        {
            // Only NullReferenceException is caught, so any other failure here, such as a security
            // or I/O error while opening the key, is thrown out of the constructor.
            try
            {
                // Try to open an instance to the registry
                RootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // Open the application key
                RootKey = RootKey.OpenSubKey(@"SOFTWARE\Cascade", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            catch (NullReferenceException nre)
            {
                // If the application key is missing, OpenSubKey returns null with no exception, so
                // RootKey stays null and every later read returns null and every later write
                // throws.
                Console.WriteLine(nre.Message);
            }
        }

        // Method to get a value from the Registry
        public object get_value(string param)
        {
            // Declare local variables
            object value = null;
            // Read the value from the root
            value = get_value(param, "");
            // Return the value as an object
            return value;
        }

        // Method to get a value from the Registry
        public object get_value(string param, string subkey)
        {
            // Declare local variables
            RegistryKey sub = null;
            // Stays null when the subkey or value is missing or RootKey is null, so callers cannot
            // tell a missing setting from a failed read.
            object value = null;

            // A null subkey throws on its Length check and is caught, so the read returns null
            // rather than reading the root.
            try
            {
                // If the registry subkey has value greater than zero
                if (subkey.Length > 0)
                {
                    // Declare a temporary registry root
                    sub = RootKey.OpenSubKey(subkey);
                    // Get the value of the parameter
                    value = sub.GetValue(param);
                }
                else
                {
                    // Catch the root
                    value = RootKey.GetValue(param);
                }
            }
            catch (Exception)
            {
                // Cast to null
                value = null;
            }
            // Return the value as an object
            return value;
        }

        // Method to set a value in the Registry
        public void set_value(string param, string value)
        {
            // Write the value to the root
            set_value(param, value, "");
        }

        // Method to set a string value in the Registry
        public void set_value(string param, string value, string subkey)
        {
            // Write the value as a string
            set_value(param, value, subkey, RegistryValueKind.String);
        }

        // Method to set an object value in the Registry
        public void set_value(string param, object value, RegistryValueKind kind)
        {
            // Write the value to the root
            set_value(param, value, "", kind);
        }

        // Method to set an object value in the Registry
        public void set_value(string param, object value, string subkey, RegistryValueKind kind)
        {
            // Declare local variables
            RegistryKey sub = null;
            // A missing subkey makes OpenSubKey return null, and the SetValue call on it throws
            // to the caller, so writes never create subkeys.
            try
            {
                // If the registry subkey has value greater than zero
                if (subkey.Length > 0)
                {
                    // Open the path to the key root
                    sub = RootKey.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    // Declare parameter
                    sub.SetValue(param, value, kind);
                }
                else
                {
                    // Declare parameter
                    RootKey.SetValue(param, value, kind);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
