/*
 * Holds one pulse profile's voltages, currents, timings and BIP window settings, filled from the
 * testplan_pulse_profiles rows whose testplan_id matches the base TestplanID. LoadPulseProfileData
 * writes each matching row into the fields, so when several rows match, the last one wins, and
 * when none match, the fields keep their earlier values. CloneAsUserProfile reloads from the
 * database first and then copies the loaded values into a new user profile.
 */
using System;
using System.Xml.Serialization;
using System.Threading.Tasks;
using System.Data;

namespace Cascade.Model;

public class CrPulseProfileBoschUIS : CrPulseProfile, IBipSettings, IBridelixPulseProfile
{
	private double _uClose;
	private double _uNorm;
	private double _uBoost;
	private double _iBoost;
	private double _iBeginning;
	private double _iHold;
	private int _tBeginningMax;
	private int _tMinHold;
	private int _BIPFangWindow;
	private int _BIPCalulcationWindow;
	private int _BIPVoltage;

	[XmlIgnore]
	public double UClose
	{
		get => this._uClose;
		set => this._uClose = value;
	}

	[XmlIgnore]
	public double UNorm
	{
		get => this._uNorm;
		set => this._uNorm = value;
	}

	[XmlIgnore]
	public double UBoost
	{
		get => this._uBoost;
		set => this._uBoost = value;
	}

	[XmlIgnore]
	public double IBoost
	{
		get => this._iBoost;
		set => this._iBoost = value;
	}

	[XmlIgnore]
	public double IBeginning
	{
		get => this._iBeginning;
		set => this._iBeginning = value;
	}

	[XmlIgnore]
	public double IHold
	{
		get => this._iHold;
		set => this._iHold = value;
	}

	[XmlIgnore]
	public int TBeginningMax
	{
		get => this._tBeginningMax;
		set => this._tBeginningMax = value;
	}

	[XmlIgnore]
	public int TMinHold
	{
		get => this._tMinHold;
		set => this._tMinHold = value;
	}

	/// <summary>
	/// Unlike the properties above, the three BIP settings carry no XmlIgnore, so XML serialization
	/// writes them.
	/// </summary>
	public int BIPFangWindow
	{
		get => this._BIPFangWindow;
		set => this._BIPFangWindow = value;
	}

	public int BIPCalulcationWindow
	{
		get => this._BIPCalulcationWindow;
		set => this._BIPCalulcationWindow = value;
	}

	public int BIPVoltage
	{
		get => this._BIPVoltage;
		set => this._BIPVoltage = value;
	}

	public override async Task LoadPulseProfileData()
	{
		DataTable testPlanPulseProfileTable = await this.GetSQLSelectResult("SELECT * FROM testplan_pulse_profiles WHERE testplan_id = " + base.TestplanID);
		foreach (DataRow dataRow in testPlanPulseProfileTable.Rows)
		{
			this.UNorm = GetDoubleFromNull(dataRow[DatabaseNaming.CR_U_NORM]);
			this.UClose = GetDoubleFromNull(dataRow[DatabaseNaming.CR_U_CLOSE]);
			this.UBoost = GetDoubleFromNull(dataRow[DatabaseNaming.CR_U_BOOST]);
			this.IBoost = GetDoubleFromNull(dataRow[DatabaseNaming.CR_I_BOOST]);
			// IBeginning takes the boost current exactly as read from the row.
			this.IBeginning = this.IBoost;
			// Convert.ToInt32 throws for a DBNull cell, so every integer column read here must
			// hold a value.
			this.TBeginningMax = Convert.ToInt32(dataRow[DatabaseNaming.CR_T_U_Boost]);
			bool isPercentual = this.IBoost < 2.0;
			if (isPercentual)
			{
				this.IBoost = this.IBeginning;
			}
			// A zero or negative boost time falls back to 5, for example a stored 0 becomes 5.
			if (this.TBeginningMax < 1)
			{
				this.TBeginningMax = 5;
			}
			Convert.ToInt32(dataRow[DatabaseNaming.CR_T_I_MIN_HOLD]);
			this.TMinHold = 0;
			// The parameterless ToString formats with the current culture, so the decimal
			// separator in the description depends on it.
			this.Description = "U Norm: " + this.UNorm.ToString() + " V, U Boost: " + this.UBoost.ToString() + " V";
			int holdReference = Convert.ToInt32(dataRow[DatabaseNaming.CR_HOLD_REFERENCE]);
			int boostReference = Convert.ToInt32(dataRow[DatabaseNaming.CR_BOOST_REFERENCE]);
			// With matching references, UBoost 48 and UNorm 12 give 0.4 × 36 = 14.4; with
			// differing references they give 0.4 × 48 = 19.2.
			this.IHold = 0.4 * (holdReference == boostReference ? this.UBoost - this.UNorm : this.UBoost);
			this.BIPFangWindow = Convert.ToInt32(dataRow[DatabaseNaming.CR_BIP_FANG_WINDOW]);
			this.BIPCalulcationWindow = Convert.ToInt32(dataRow[DatabaseNaming.CR_BIP_CALCULATION_WINDOW]);
			this.BIPVoltage = Convert.ToInt32(dataRow[DatabaseNaming.CR_BIP_VOLTAGE]);
		}
	}

	public CrPulseProfileBoschUIS()
	{
		base.PulseProfileType = CrPulseProfileType.PULSE_TYPE_BOSCH_UIS;
		base.ProfileName = "CrPulseProfileBoschUIS";
	}

	public override async Task<CrPulseProfileUser> CloneAsUserProfile()
	{
		// Reloading makes the clone match the database, overwriting any in-memory changes made
		// since the last load.
		await this.LoadPulseProfileData();
		CrPulseProfileUserUIS clone = new();
		clone.UBoost = this.UBoost;
		clone.UClose = this.UClose;
		clone.UNorm = this.UNorm;
		clone.IBeginning = this.IBeginning;
		clone.IBoost = this.IBoost;
		clone.TMinHold = this.TMinHold;
		clone.IHold = this.IHold;
		clone.BIPCalulcationWindow = this.BIPCalulcationWindow;
		clone.BIPFangWindow = this.BIPFangWindow;
		clone.BIPVoltage = this.BIPVoltage;
		clone.TBeginningMax = this.TBeginningMax;
		return clone;
	}
}
