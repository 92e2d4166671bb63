namespace Cascade.Properties
{
	public partial class Resources
	{
		public static string dialoglabel_code_type
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_code_type", resourceCulture);
			}
		}

		public static string dialoglabel_customer_information
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_customer_information", resourceCulture);
			}
		}

		public static string dialoglabel_date
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_date", resourceCulture);
			}
		}

		public static string dialoglabel_delete
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_delete", resourceCulture);
			}
		}

		public static string dialoglabel_email
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_email", resourceCulture);
			}
		}

		public static string dialoglabel_factory_target
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_factory_target", resourceCulture);
			}
		}

		public static string dialoglabel_factory_testplans
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_factory_testplans", resourceCulture);
			}
		}

		public static string dialoglabel_filename
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_filename", resourceCulture);
			}
		}

		public static string dialoglabel_flow_range
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_flow_range", resourceCulture);
			}
		}

		public static string dialoglabel_flow_rate
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_flow_rate", resourceCulture);
			}
		}

		public static string dialoglabel_info
		{
			get
			{
				return ResourceManager.GetString("dialoglabel_info", resourceCulture);
			}
		}
	}
}
