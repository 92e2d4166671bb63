namespace Cascade.Properties
{
	public partial class Resources
	{
		/// <summary>
		/// Each caption getter reads its resource key from StringTable by number rather than a
		/// literal, so the key and the property name are not tied together; renaming a property
		/// leaves the lookup unchanged.
		/// </summary>
		public static string menu_allow_wider_tolerances
		{
			get
			{
				// The lookup uses resourceCulture, so a culture set on this class overrides the
				// thread's display culture for every caption here.
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11236), resourceCulture);
			}
		}

		public static string menu_bosch
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11044), resourceCulture);
			}
		}

		public static string menu_calibration
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11399), resourceCulture);
			}
		}

		public static string menu_coding
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11296), resourceCulture);
			}
		}

		public static string menu_bridelix
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11266), resourceCulture);
			}
		}

		public static string menu_valderia
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11369), resourceCulture);
			}
		}

		public static string menu_english
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11649), resourceCulture);
			}
		}

		public static string menu_estonian
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11539), resourceCulture);
			}
		}

		public static string menu_exit
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11644), resourceCulture);
			}
		}

		public static string menu_file
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11595), resourceCulture);
			}
		}

		public static string menu_firmware_update
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11926), resourceCulture);
			}
		}

		public static string menu_get_bosch_ima_code
		{
			get
			{
				return ResourceStringLookup.GetString(ResourceManagerProvider.GetResourceManager(), StringTable.Get(11976), resourceCulture);
			}
		}
	}
}
