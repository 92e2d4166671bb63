/*
 * Keeps a list of Correction items under one CorrectionsObjectID and moves them to and from the
 * cor_correction table through the base class's ReadDataAsync and WriteDataAsync. Items enter the
 * list through AddCorrection, which subscribes to each item's CorrectionChanged event, so a change
 * to any item is raised again as CorrectionsObjectChanged. Saving gives the object an ID when it
 * is zero, replaces all stored rows for that ID and then passes the ID to the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlTypes;
using System.Globalization;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
	[Serializable()]
	public class CorrectionsObject : FactoryCorrectionDatabase
	{
		private List<Correction> _Corrections;

		/// <summary>
		/// Corrections are stored in the mainview and therefor inside the testplanconfig
		/// </summary>
		public List<Correction> Corrections
		{
			get
			{
				// While the field is null, each call returns a new empty list that is not stored
				// in the field.
				return _Corrections ?? new List<Correction>();
			}

			set
			{
				_Corrections = value;
			}
		}
		public uint CorrectionsObjectID = 0;

		public CorrectionsObject() : this(null)
		{
		}

		/// <summary>
		/// Constructor used for new objects.
		/// </summary>
		/// <param name="id"></param>
		public CorrectionsObject(uint? id)
		{
			this.Corrections = new List<Correction>();
			if (id != null)
				CorrectionsObjectID = id.Value;
		}

		public async Task LoadCorrectionsFromDB()
		{
			DataTable result = await ReadDataAsync(@"SELECT * FROM cor_correction WHERE CorrectionsObjectID = " + CorrectionsObjectID);
			foreach (DataRow row in result.Rows)
			{
				// Rows whose type is neither QuantityFactor nor QFlowFactor are skipped, and rows
				// are added to whatever the list already holds.
				CorrectionType cor = (CorrectionType)Convert.ToInt32(row["CorrectionType"]);
				if (cor == CorrectionType.QuantityFactor)
					this.AddCorrection(new CorrectionQuantityFactor { CorrectionType = CorrectionType.QuantityFactor, CorrectionID = Convert.ToUInt32(row["CorrectionID"]), Value = Convert.ToDouble(row["CorrelationValue"], CultureInfo.InvariantCulture) });
				else if (cor == CorrectionType.QFlowFactor)
					this.AddCorrection(new CorrectionQflowFactor { CorrectionType = CorrectionType.QFlowFactor, CorrectionID = Convert.ToUInt32(row["CorrectionID"]), Value = Convert.ToDouble(row["CorrelationValue"], CultureInfo.InvariantCulture) });
			}
		}

		public async Task<uint> GetNextFreeCorrectionID()
		{
			// Takes the highest CorrectionsObjectID in the table, so the new ID is one past the
			// largest stored object ID, for example 7 gives 8.
			DataTable resultSet = await ReadDataAsync(@"SELECT MAX(CorrectionsObjectID) AS CorrectionsObjectID FROM cor_correction;");
			object maxID = resultSet.Rows[0]["CorrectionsObjectID"];
			// An empty table yields DBNull from MAX, so the first ID is 1.
			return maxID == DBNull.Value ? 1u : (uint)(Convert.ToInt32(maxID) + 1);
		}

		public async Task SaveCorrectionsToDB(ICorrectionsTargetInterface target)
		{
			if (CorrectionsObjectID == 0)
				this.CorrectionsObjectID = await GetNextFreeCorrectionID();
			// Removing every stored row for this ID before inserting makes the table match the
			// current list, including deletions.
			string query = @"DELETE FROM cor_correction WHERE CorrectionsObjectID = " + this.CorrectionsObjectID;
			await WriteDataAsync(query);
			foreach (Correction cor in this.Corrections)
			{
				query = @"INSERT INTO cor_correction (CorrectionsObjectID, CorrectionType, CorrelationValue)";
				query = query + " VALUES ('" + this.CorrectionsObjectID + "','" + (int)cor.CorrectionType + "','" + cor.Value.ToString(CultureInfo.InvariantCulture) + "');";
				await WriteDataAsync(query);
			}

			target.UpdateCorrectionsID(CorrectionsObjectID);
		}




		#region Add / Delete Correction

		/// <summary>
		/// Adds a correction to the collection
		/// </summary>
		/// <param name="cor"></param>
		public void AddCorrection(Correction cor)
		{
			cor.CorrectionChanged += new EventHandler(Correction_CorrectionChanged);
			Corrections.Add(cor);
		}

		/// <summary>
		/// deletes the correction from the list (not from the database)
		/// </summary>
		/// <param name="cor">correction object</param>
		public void DeleteCorrection(Correction cor)
		{
			// A new delegate for the same instance method compares equal, so this removes the
			// handler added in AddCorrection.
			cor.CorrectionChanged -= new EventHandler(Correction_CorrectionChanged);
			this.Corrections.Remove(cor);
		}

		#endregion

		private void Correction_CorrectionChanged(object sender, System.EventArgs e)
		{
			// Copying to a local keeps the null check and the call on the same delegate.
			EventHandler handler = CorrectionsObjectChanged;
			if (handler != null)
				handler(this, null);
		}

		#region Events

		public event EventHandler CorrectionsObjectChanged;

		#endregion
	}
}
