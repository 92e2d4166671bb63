/*
 * Holds the drive settings for one built-in pulse profile, which passes the
 * PULSE_TYPE_BOSCH_TWO_COIL type to the base CrPulseProfile. Each public property reads or writes
 * a private field of the same name. LoadPulseProfileData fills most of them with fixed starting
 * values. Because the properties are marked XmlIgnore and the fields are private, XmlSerializer
 * writes none of these settings. Turning this profile into a user profile is refused.
 */
using System;
using System.Threading.Tasks;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Coding;
using Cascade.Model.Testplans;
using System.Xml.Serialization;

namespace Cascade.Model
{
	/// <summary>
	/// The first coil's settings are stored as double and the second coil's as int, so second-coil
	/// values hold whole numbers only.
	/// </summary>
	public class CrPulseProfileBoschSolenoidTwoCoil : CrPulseProfile
	{
		/// <summary>
		/// Each accessor's catch rethrows the exception unchanged, so any failure reaches the
		/// caller as it was raised.
		/// </summary>
		[XmlIgnore]
		public double UClose
		{
			get
			{
				double result;
				try
				{
					result = this.uClose;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.uClose = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public double UNorm
		{
			get
			{
				double result;
				try
				{
					result = this.uNorm;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.uNorm = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public double UBoost
		{
			get
			{
				double result;
				try
				{
					result = this.uBoost;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.uBoost = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public double IBoost
		{
			get
			{
				double result;
				try
				{
					result = this.iBoost;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.iBoost = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public double IBeginning
		{
			get
			{
				double result;
				try
				{
					result = this.iBeginning;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.iBeginning = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public double IHold
		{
			get
			{
				double result;
				try
				{
					result = this.iHold;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.iHold = value;
				}
				catch
				{
					throw;
				}
			}
		}

		/// <summary>
		/// This field and TMinHold are the only first-coil values kept as int rather than double.
		/// </summary>
		[XmlIgnore]
		public int TBeginningMax
		{
			get
			{
				int result;
				try
				{
					result = this.tBeginningMax;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.tBeginningMax = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public int TMinHold
		{
			get
			{
				int result;
				try
				{
					result = this.tMinHold;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.tMinHold = value;
				}
				catch
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Assigning a fractional value here needs an explicit cast at the call site, and the
		/// fraction is dropped.
		/// </summary>
		[XmlIgnore]
		public int SeconCoilIBoost
		{
			get
			{
				int result;
				try
				{
					result = this.seconCoilIBoost;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.seconCoilIBoost = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public int SeconCoilIHold
		{
			get
			{
				int result;
				try
				{
					result = this.seconCoilIHold;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.seconCoilIHold = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public int SeconCoilUBoost
		{
			get
			{
				int result;
				try
				{
					result = this.seconCoilUBoost;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.seconCoilUBoost = value;
				}
				catch
				{
					throw;
				}
			}
		}

		[XmlIgnore]
		public int SeconCoilUHold
		{
			get
			{
				int result;
				try
				{
					result = this.seconCoilUHold;
				}
				catch
				{
					throw;
				}
				return result;
			}
			set
			{
				try
				{
					this.seconCoilUHold = value;
				}
				catch
				{
					throw;
				}
			}
		}

		/// <summary>
		/// The method has no await, so all assignments finish before the returned task completes.
		/// UNorm and UBoost are not assigned here, so they keep whatever value they had, which is
		/// 0.0 on a new instance.
		/// </summary>
		public override async Task LoadPulseProfileData()
		{
			try
			{
				// UClose is written as 0.0 even on a fresh object, so a reload also resets a value
				// set earlier.
				this.UClose = 0.0;
				this.TBeginningMax = 3500;
				this.TMinHold = 200;
				// The three first-coil currents are ordered boost 9.5, beginning 7.5, hold 2.4.
				this.IBoost = 9.5;
				this.IBeginning = 7.5;
				this.IHold = 2.4;
				// Second-coil currents 5 and 1 are far below the first coil's, while both
				// second-coil voltages are 100.
				this.SeconCoilIBoost = 5;
				this.SeconCoilIHold = 1;
				this.SeconCoilUBoost = 100;
				this.SeconCoilUHold = 100;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// No body is needed, since the base constructor receives the fixed profile type.
		/// </summary>
		public CrPulseProfileBoschSolenoidTwoCoil() : base(CrPulseProfileType.PULSE_TYPE_BOSCH_TWO_COIL)
		{
		}

		/// <summary>
		/// This always throws NotSupportedException, so callers must not use it on this profile.
		/// </summary>
		public override async Task<CrPulseProfileUser> CloneAsUserProfile()
		{
			throw new NotSupportedException("Clone of system profile is not supported");
		}

		/// <summary>
		/// These backing fields are written only through the matching properties above.
		/// </summary>
		private double uClose;

		private double uNorm;

		private double uBoost;

		private double iBoost;

		private double iBeginning;

		private double iHold;

		private int tBeginningMax;

		private int tMinHold;

		private int seconCoilIBoost;

		private int seconCoilIHold;

		private int seconCoilUBoost;

		private int seconCoilUHold;
	}
}
