/*
 * Reads one joined SQLite row for this profile's name and ID, turns its sixteen parameter column
 * groups into BoschISAClass entries, and derives a voltage-range description and the charge time
 * from that row. CloneAsUserProfile reloads this data before copying values into a user profile.
 * BoschISAClass holds one classification and pairs itself with its code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
	public class CrPulseProfileBoschPiezo : CrPulseProfile
	{
		public int TChargePiezo { get; set; }

		public double UPiezo { get; set; }

		public BoschISAClass ISAClass;

		/// <summary>
		/// Rebuilt from the database by LoadPulseProfileData, so it is left out of XML, unlike
		/// ISAClass.
		/// </summary>
		[XmlIgnore]
		public List<BoschISAClass> ISADefinitions;

		public override async Task LoadPulseProfileData()
		{
			// Doubling single quotes keeps a quote in Name from ending the SQL literal; a null
			// Name becomes empty.
			string name = (Name ?? string.Empty).Replace("'", "''");
			string sql = "SELECT * FROM CRProfil JOIN Injektortestdaten ON CRProfil.Injektortestdaten_ID = Injektortestdaten.Injektortestdaten_ID WHERE CRProfil.Nummer = '" + name + "' AND Injektortestdaten.ID = " + Id + " LIMIT 1";
			DataTable dtIsaData = await GetSQLSelectResult(sql);
			// With no matching row the list stays empty, and Description and TChargePiezo keep
			// their earlier values.
			ISADefinitions = new List<BoschISAClass>();
			foreach (object item in dtIsaData.Rows)
			{
				DataRow dr = (DataRow)item;
				// Columns suffixed 0 to 15 give sixteen entries per row.
				for (int i = 0; i < 16; i++)
				{
					BoschISAClass isa = new BoschISAClass();
					isa.IsaNumber = GetIntFromNull(dr["Parameter_Wert" + i]);
					isa.UChar = GetDoubleFromNull(dr["Parameter_a_Wert" + i]);
					isa.ULowPressure = GetDoubleFromNull(dr["Parameter_b_Wert" + i]);
					isa.UMiddlePressure = GetDoubleFromNull(dr["Parameter_c_Wert" + i]);
					isa.UHighPressure = GetDoubleFromNull(dr["Parameter_d_Wert" + i]);
					// Stored pressure values are scaled by 5, so a stored 20 becomes 100.
					isa.PLowPressure = GetDoubleFromNull(dr["Parameter_e_Wert" + i]) * 5.0;
					isa.PMiddlePressure = GetDoubleFromNull(dr["Parameter_f_Wert"]) * 5.0;
					isa.PHighPressure = GetDoubleFromNull(dr["Parameter_g_Wert"]) * 5.0;
					isa.IsaCodeChar = Convert.ToString(dr["Parameter_h_Wert" + i]);
					ISADefinitions.Add(isa);
				}
				// Umin is zero when no classification has UChar above zero. Zero entries are left
				// out of Umin but not out of Umax.
				Description = "Umin: " + ISADefinitions.FindAll((BoschISAClass x) => x.UChar > 0.0).Select((BoschISAClass x) => x.UChar).DefaultIfEmpty(0).Min().ToString() + ", Umax: " + ISADefinitions.Max((BoschISAClass x) => x.UHighPressure).ToString() + " V";
				TChargePiezo = GetIntFromNull(dr["Parameter17_Wert"]);
			}
		}

		public override async Task<CrPulseProfileUser> CloneAsUserProfile()
		{
			// Loading first refreshes TChargePiezo; UPiezo is not changed by loading.
			await LoadPulseProfileData();
			return new CrPulseProfileUser { Name = Name, PulseProfileType = PulseProfileType, UPiezo = UPiezo, TChargePiezo = TChargePiezo };
		}

		/// <summary>
		/// The default name here is what the load query matches against CRProfil.Nummer.
		/// </summary>
		public CrPulseProfileBoschPiezo()
		{
			PulseProfileType = CrPulseProfileType.PULSE_TYPE_BOSCH_PIEZO;
			Name = "Bosch Piezo";
		}
	}
	public class BoschISAClass
	{
		/// <summary>
		/// Only IsaNumber and IsaCodeChar are serialized; test state and measured values are not.
		/// </summary>
		[XmlIgnore]
		public bool Tested = false;

		public int IsaNumber;

		public string IsaCodeChar;

		[XmlIgnore]
		public double UChar;

		[XmlIgnore]
		public double ULowPressure;

		[XmlIgnore]
		public double UMiddlePressure;

		[XmlIgnore]
		public double UHighPressure;

		[XmlIgnore]
		public double PLowPressure;

		[XmlIgnore]
		public double PMiddlePressure;

		[XmlIgnore]
		public double PHighPressure;

		public Tuple<string, BoschISAClass> GetISAClassTuple()
		{
			// A null code maps to "NoCoding", so the tuple key is never null.
			Tuple<string, BoschISAClass> result = new Tuple<string, BoschISAClass>((IsaCodeChar == null) ? "NoCoding" : IsaCodeChar, this);
			return result;
		}
	}
}
