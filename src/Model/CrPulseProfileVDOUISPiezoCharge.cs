/*
 * Loads a VDO UIS piezo charge profile from the INJECTOR_PRODUCTION_CHARGE table, as energy,
 * charge and discharge pressure points, and turns it into a user UIS profile. LoadPulseProfileData
 * sets the fields that the rest of the class reads, and CloneAsUserProfile calls it first.
 */
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Testplans;
using Cascade.ViewModel;
using System;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model
{
	public class CrPulseProfileVDOUISPiezoCharge : CrPulseProfileVDOUISPiezo
	{
		/// <summary>
		/// Replaced, not merged, on each row whose PRES_ENE1 is above zero, so after loading it
		/// holds the last such row in ITEM_NBR order; left unchanged if no row qualifies.
		/// </summary>
		public VDOChargeDefinition ChargeDefinition;

		public CrPulseProfileVDOUISPiezoCharge()
		{
			ProfileName = "VDO UIS Piezo Charge";
			// Default type only; LoadPulseProfileData overwrites it from each database row.
			PulseProfileType = CrPulseProfileType.PULSE_TYPE_UIS_PIEZO_CHARGE;
		}

		public async override Task LoadPulseProfileData()
		{
			// The part number is numeric; rows come back in ITEM_NBR order.
			DataTable charge = await GetSQLSelectResult("SELECT * FROM INJECTOR_PRODUCTION_CHARGE WHERE PART_NBR='" + PartNumber + "' AND PROFILE_ID=" + Id.ToString() + " ORDER BY ITEM_NBR");
			foreach (DataRow chargeRow in charge.Rows)
			{
				// The inner loop walks every row again for each outer row, so with n rows each row
				// is handled n times; the final state is set by the last row.
				foreach (DataRow chargeItemRow in charge.Rows)
				{
					// Set from every row, qualifying or not, so the last row decides them.
					IsDefault = Convert.ToBoolean(chargeItemRow["Is_Default"]);
					PulseProfileType = (CrPulseProfileType)Convert.ToInt32(chargeItemRow["PRODUCTION_TEST_SPECIFICS_TYPE"]);
					int energyPressure = Convert.ToInt32(chargeItemRow["PRES_ENE1"]);
					if (energyPressure > 0)
					{
						ChargeDefinition = new VDOChargeDefinition();
						ChargeDefinition.Energy.Add(new VDOPressurePoint
						{
							Pressure = Convert.ToInt32(chargeItemRow["PRES_ENE1"]),
							Value = Convert.ToInt32(chargeItemRow["ENE_1"])
						});
						ChargeDefinition.Energy.Add(new VDOPressurePoint
						{
							Pressure = Convert.ToInt32(chargeItemRow["PRES_ENE2"]),
							Value = Convert.ToInt32(chargeItemRow["ENE_2"])
						});
						// Charge gets three points in this order: LEV_CHA_1 at PRES_LEV_DIS, then
						// LEV_CHA_3 and LEV_CHA_2, both at PRES_CHA2; Discharge gets one point.
						ChargeDefinition.Charge.Add(new VDOPressurePoint
						{
							Pressure = Convert.ToInt32(chargeItemRow["PRES_LEV_DIS"]),
							Value = Convert.ToInt32(chargeItemRow["LEV_CHA_1"])
						});
						ChargeDefinition.Charge.Add(new VDOPressurePoint
						{
							Pressure = Convert.ToInt32(chargeItemRow["PRES_CHA2"]),
							Value = Convert.ToInt32(chargeItemRow["LEV_CHA_3"])
						});
						ChargeDefinition.Discharge.Add(new VDOPressurePoint
						{
							Pressure = Convert.ToInt32(chargeItemRow["PRES_LEV_DIS"]),
							Value = Convert.ToInt32(chargeItemRow["LEV_DIS"])
						});
						ChargeDefinition.Charge.Add(new VDOPressurePoint
						{
							Pressure = Convert.ToInt32(chargeItemRow["PRES_CHA2"]),
							Value = Convert.ToInt32(chargeItemRow["LEV_CHA_2"])
						});
						ProfileName = Convert.ToString(chargeItemRow["PRODUCTION_TEST_SPECIFICS_NAME"]);
					}
				}
			}
		}

		public override async Task<CrPulseProfileUser> CloneAsUserProfile()
		{
			// Loading first makes PulseProfileType match the database; only the type and the three
			// timings are copied to the new profile.
			await LoadPulseProfileData();
			CrPulseProfileUserUIS crPulseProfileUserUIS = new CrPulseProfileUserUIS();
			crPulseProfileUserUIS.PulseProfileType = PulseProfileType;
			crPulseProfileUserUIS.StartTime = StartTime;
			crPulseProfileUserUIS.MidWaitTime = MidWaitTime;
			crPulseProfileUserUIS.StopTime = StopTime;
			return crPulseProfileUserUIS;
		}
	}
}
