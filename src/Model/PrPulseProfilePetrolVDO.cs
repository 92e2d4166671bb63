/*
 * Holds a petrol pulse profile of type CC_CI, whose table name the constructor takes from the
 * string table. LoadPulseProfileData queries the row matching Id in that table and copies its
 * charge, discharge, halt and offset values into the inherited properties. CloneAsUserProfile
 * loads first so the copy reflects the stored row, then carries charge, discharge, pulse type and
 * code into a new user profile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model
{
	public class PrPulseProfilePetrolVDO : PrPulseProfilePetrol
	{
		private List<Testplans.Correction> corrections;

		private double uPiezo;

		private int tChargePiezo;

		private int tDischargePiezo;

		/// <summary>
		/// XmlIgnore keeps the corrections list out of XML serialization of the profile.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public override List<Testplans.Correction> Corrections
		{
			get
			{
				return corrections;
			}
			set
			{
				corrections = value;
			}
		}

		public double UPiezo
		{
			get
			{
				return uPiezo;
			}
			set
			{
				uPiezo = value;
			}
		}

		public int TChargePiezo
		{
			get
			{
				return tChargePiezo;
			}
			set
			{
				tChargePiezo = value;
			}
		}

		public int TDischargePiezo
		{
			get
			{
				return tDischargePiezo;
			}
			set
			{
				tDischargePiezo = value;
			}
		}

		public override async Task LoadPulseProfileData()
		{
			DataTable dataTable = await GetDataTableAsync("SELECT TCharge AS [0], TDischarge AS [1], HaltTime AS [2], UOffset AS [3], TolPositive AS [4], TolNegative AS [5], ShowTolerance AS [6], UPiezo AS [7], TChargePiezo AS [8], TDischargePiezo AS [9] FROM " + PulseTableName + " WHERE ID = " + Id + ";");
			// If several rows match, the last row's values remain; with no match the properties
			// keep their previous values.
			foreach (DataRow item in dataTable.Rows)
			{
				TCharge = Convert.ToInt32(item[StringTable.GetString(55750)]);
				TDischarge = Convert.ToInt32(item[StringTable.GetString(55977)]);
				HaltTime = Convert.ToInt32(item[StringTable.GetString(56138)]);
				UOffset = Convert.ToDouble(item[StringTable.GetString(56505)]);
				PulseType = CrPulseProfileType.CC_CI;
			}
		}

		public PrPulseProfilePetrolVDO()
		{
			// LoadPulseProfileData builds its query from this table name, so it depends on this
			// assignment.
			base.PulseTableName = StringTable.GetString(56226);
			base.PulseType = CrPulseProfileType.CC_CI;
		}

		public override async Task<CrPulseProfileUser> CloneAsUserProfile()
		{
			await LoadPulseProfileData();
			CrPulseProfileUser cloned = new CrPulseProfileUser();
			cloned.TCharge = TCharge;
			cloned.PulseType = PulseType;
			cloned.Code = Code;
			cloned.TDischarge = TDischarge;
			return cloned;
		}
	}
}
