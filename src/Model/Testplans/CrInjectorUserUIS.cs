/*
 * Builds a UI-side injector user whose pulse profiles come from the table named by TableName, each
 * row becoming a profile that fills itself through LoadAsync. A second constructor copies public
 * properties from an existing CrInjectorUser by reflection, and GetTestplansList falls back to an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Reflection;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans {
    public class CrInjectorUserUIS : CrInjectorUser {
        #region Constructor
        public CrInjectorUserUIS() { }
        #endregion

        #region Public methods
        public async Task<List<CrPulseProfile>> GetProfilesList() {
            List<CrPulseProfile> profileList = new List<CrPulseProfile>();
            DataTable tProfiles = await GetSQLSelectResult("Select * from " + TableName);
            foreach (DataRow rProfile in tProfiles.Rows) {
                // The cast is unchecked, so an integer matching no CrPulseProfileType member still
                // becomes that value.
                int profileType = Convert.ToInt32(rProfile["profile_type"]);
                CrPulseProfileUserUIS profile = new CrPulseProfileUserUIS();
                profile.PulseProfileType = (CrPulseProfileType)profileType;
                profile.Id = Convert.ToInt32(rProfile["profile_id"]);
                // The profile's values are read by its XmlId.
                profile.XmlId = profile.Id;

                // Awaited per row, so profiles load one after another.
                await profile.LoadAsync();

                profileList.Add(profile);
            }
            return profileList;
        }
        public override async Task<List<CrTestPlan>> GetTestplansList() {
            // Returns the held list itself, so callers share and can modify it.
            if (TestplansList != null) {
                return TestplansList;
            }
            return new List<CrTestPlan>();
        }
        #endregion

        #region Constructors
        public CrInjectorUserUIS(CrInjectorUser ch) {
            try {
                // copy all attributes
                PropertyInfo[] properties = ch.GetType().GetProperties();
                for (int i = 0; i < properties.Length; ++i) {
                    PropertyInfo property = properties[i];
                    // Any exception, such as from a read-only property, ends the loop, leaving
                    // later properties uncopied.
                    GetType().GetProperty(property.Name).SetValue(this, property.GetValue(ch, null), null);
                }
            }
            catch (Exception e) {
                ErrorLogger.Log(e.Message);
            }
        }
        #endregion
    }
}
