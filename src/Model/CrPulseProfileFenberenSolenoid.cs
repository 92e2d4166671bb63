/*
 * Holds the voltage, current and timing limits of one solenoid pulse profile, which are read from
 * the database and copied into a user profile. The constructor sets the table name that
 * LoadPulseProfileData joins against PulseProfile. CloneAsUserProfile runs that load before
 * copying, so a clone carries the stored row for Id rather than values set in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Cascade.Model.Testplans;

namespace Cascade.Model
{
	public class CrPulseProfileFenberenSolenoid : CrPulseProfile
	{
		[XmlIgnore]
		public override List<Correction> Corrections { get; set; }

		/// <summary>
		/// Like the limits below, this is excluded from XML serialization and gets its value only
		/// from LoadPulseProfileData.
		/// </summary>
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

		public override async Task LoadPulseProfileData()
		{
			// The joined table is named by base.Name, so the constructor's value must be in place
			// before this runs. The row is chosen by this.Id.
			DataTable profiles = await GetSQLSelectResult("select p.PulseProfileType as ProfileType, p.Description as Description, q.NormVoltageCriticalSingleDischarge as UNorm, "
			                                                  + "q.BoostVoltageCriticalSingleDischarge as UBoost, q.Boost2VoltageCriticalSingleDischarge as IBoost, "
			                                                  + "q.BeginningCurrentCriticalSingleDischarge as IBeginning, q.HoldCurrentCriticalSingleDischarge as IHold, "
			                                                  + "q.MaxTimeCriticalSingleDischarge as TBeginningMax, q.MinHoldTimeCriticalSingleDischarge as TMinHold "
			                                                  + "from PulseProfile p inner join "
			                                                  + base.Name
			                                                  + " q on p.PulseProfileID = q.PulseProfileID where p.PulseProfileID = "
			                                                  + this.Id
			                                                  + ";");
			// Each row overwrites the properties, so with several rows the last one wins. With no
			// rows, every value keeps its previous state.
			foreach (DataRow profile in profiles.Rows)
			{
				base.Description = Convert.ToString(profile["Description"]);
				base.PulseProfileType = (CrPulseProfileType)Convert.ToInt32(profile["ProfileType"]);
				UNorm = Convert.ToDouble(profile["UNorm"]);
				UBoost = Convert.ToDouble(profile["UBoost"]);
				IBoost = Convert.ToDouble(profile["IBoost"]);
				IBeginning = Convert.ToDouble(profile["IBeginning"]);
				IHold = Convert.ToDouble(profile["IHold"]);
				TBeginningMax = Convert.ToInt32(profile["TBeginningMax"]);
				TMinHold = Convert.ToInt32(profile["TMinHold"]);
			}
		}

		public CrPulseProfileFenberenSolenoid()
		{
			// This is the table that LoadPulseProfileData joins against.
			base.Name = "PulseProfileSolenoid";
			base.PulseProfileType = CrPulseProfileType.PULSE_TYPE_FENBEREN;
		}

		public override async Task<CrPulseProfileUser> CloneAsUserProfile()
		{
			// Reloads first so that the copy uses the stored values.
			await LoadPulseProfileData();
			CrPulseProfileUser clone = new CrPulseProfileUser();
			clone.PulseProfileType = base.PulseProfileType;
			clone.Description = base.Description;
			clone.UNorm = UNorm;
			clone.UBoost = UBoost;
			clone.IBoost = IBoost;
			clone.IBeginning = IBeginning;
			clone.IHold = IHold;
			return clone;
		}
	}
}
