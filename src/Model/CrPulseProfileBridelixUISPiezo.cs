/*
 * Models a piezo UIS pulse profile whose piezo charge time, piezo voltage and calculation window
 * are XML-serialized, while the other values stay in memory. LoadPulseProfileData fills the piezo
 * values from an SQL result, and CloneAsUserProfile reloads before copying the UIS currents and
 * times into a new user profile.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Cascade.Model.Testplans;

namespace Cascade.Model
{
	public class CrPulseProfileBridelixUISPiezo : CrPulseProfile, IBridelixPulseProfile, ICrPulseProfilePiezo
	{
		public CrPulseProfileBridelixUISPiezo()
		{
			PulseProfileType = CrPulseProfileType.PULSE_TYPE_UIS_PIEZO;
			Name = "";
		}

		public int TChargePiezo { get; set; }

		public double UPiezo { get; set; }

		[XmlIgnore]
		public double UClose { get; set; }

		[XmlIgnore]
		public double UNorm { get; set; }

		[XmlIgnore]
		public double UBoost { get; set; }

		[XmlIgnore]
		public double IBoost { get; set; }

		[XmlIgnore]
		public double IBeginning { get; set; }

		[XmlIgnore]
		public double IHold { get; set; }

		[XmlIgnore]
		public int TBeginningMax { get; set; }

		[XmlIgnore]
		public int TMinHold { get; set; }

		[XmlIgnore]
		public int BIPFangWindow { get; set; }

		[XmlIgnore]
		public int BIPVoltage { get; set; }

		public int BIPCalulcationWindow { get; set; }

		public override async Task LoadPulseProfileData()
		{
			// Single quotes in Name are doubled so the name stays inside an SQL string literal; a
			// null Name adds nothing.
			string query = "" + Name?.Replace("'", "''") + "" + Id.ToString() + "";
			DataTable table = await GetSQLSelectResult(query);
			// Each row overwrites the same properties, so the last row wins; with no rows, the
			// values stay unchanged.
			foreach (DataRow row in table.Rows)
			{
				TChargePiezo = Convert.ToInt32(row[""]);
				UPiezo = Convert.ToDouble(row[""]);
				Description = "" + UPiezo.ToString() + "";
			}
		}

		public override async Task<CrPulseProfileUser> CloneAsUserProfile()
		{
			// Loading runs before copying so the profile matches the database first.
			await LoadPulseProfileData();
			CrPulseProfileUserUIS userProfile = new CrPulseProfileUserUIS();
			userProfile.Code = Code;
			userProfile.SourceProfileType = PulseProfileType;
			userProfile.UBoost = UBoost;
			userProfile.IBoost = IBoost;
			userProfile.IBeginning = IBeginning;
			userProfile.IHold = IHold;
			userProfile.TBeginningMax = TBeginningMax;
			userProfile.TMinHold = TMinHold;
			return userProfile;
		}
	}
}
