using System;
using System.Data;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Cascade.Model
{
    /// <summary>
	/// Pulse profile specific to the Bridelix database.
	/// </summary>
	public class CrPulseProfileBridelixUIS : CrPulseProfile, IBridelixPulseProfile
    {
		#region Bridelix UIS pps specific properties
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public double UClose { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public double UNorm { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public double UBoost { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public double IBoost { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public double IBeginning { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public double IHold { get; set; }

		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public int TBeginningMax { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public int TMinHold { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public int BIPFangWindow { get; set; }
		
		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		[XmlIgnore]
		public int BIPVoltage { get; set; }

		/// <summary>
		/// Bridelix specific pulse profile parameter.
		/// </summary>
		public int BIPCalulcationWindow { get; set; }

		public override async Task LoadPulseProfileData()
		{
			// Load original data
			var dataTable = await GetSQLSelectResult("SELECT * FROM PPSDATA WHERE KZ_Profilart='" + Name?.Replace("'", "''") + "' AND Nr=" + Id + " ORDER BY Nr ASC");
			// Every matching row overwrites the same properties, so the last row wins; with no
			// rows the previous values and Description stay unchanged.
			foreach (DataRow dr in dataTable.Rows)
			{
				UClose = Convert.ToDouble(dr["Init_UClose"]);
				UNorm = Convert.ToDouble(dr["Init_UNom"]);
				UBoost = Convert.ToDouble(dr["EV_Uboost"]);
				IBoost = Convert.ToDouble(dr["EV_Iboost"]);
				IBeginning = Convert.ToDouble(dr["StepIni_Ion"]);
				IHold = Convert.ToDouble(dr["EV_Ihold"]);

				// Fallback rules run in this order: IBoost may first be replaced by UBoost, and
				// the IHold check below then tests that replaced value.
				if (UClose < 3)
					IBoost = UBoost;
				// Any IBoost below 1, including one just copied from UBoost, forces IHold to 1 and
				// discards the database value.
				if (IBoost < 1)
					IHold = 1;

				// The summary is built after the fallbacks, so it shows the adjusted IHold rather
				// than the stored one.
				Description = "IBeginning: " + IBeginning + " / IHold: " + IHold + "";
			}
		}

		#endregion

		/// <summary>
		/// Creates the pulse profile.
		/// </summary>
		public CrPulseProfileBridelixUIS() : base()
        {
            Name = "Default";
            PulseProfileType = CrPulseProfileType.PULSE_TYPE_BRIDELIX;
        }

		/// <summary>
		/// Creates a user pulse profile by clone.
		/// </summary>
		/// <returns>The clone pulse profile user.</returns>
		public override async Task<CrPulseProfileUser> CloneAsUserProfile()
		{
			// Reloads from the database first, so the clone reflects current stored values plus
			// fallbacks, not edits made in memory.
			await LoadPulseProfileData();
			// Only the six current and voltage values, Description and Type are copied; the timing
			// and BIP settings keep the new profile's defaults.
			CrPulseProfileUserUIS pulseProfileUser = new CrPulseProfileUserUIS();
			pulseProfileUser.UClose = UClose;
			pulseProfileUser.UNorm = UNorm;
			pulseProfileUser.UBoost = UBoost;
			pulseProfileUser.IBoost = IBoost;
			pulseProfileUser.IBeginning = IBeginning;
			pulseProfileUser.IHold = IHold;
			pulseProfileUser.Description = Description;
			pulseProfileUser.PulseProfileType = PulseProfileType;
			return pulseProfileUser;
		}
	}
}
