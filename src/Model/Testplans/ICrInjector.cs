using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Interfejs implementujici polozku jiste autority
    /// </summary>
    public interface ICrInjector
    {
        /// <summary>
        /// //! Identifikacni retezec tracovatelnosti.
        /// </summary>
        string Identificator { get; set; }
        /// <summary>
        /// //! zdroj, odkud autorita pochazi
        /// </summary>
        string Source { get; set; }
        /// <summary>
        /// //! Allows to store some additional informations 
        /// </summary>
        string Info { get; set; }
        /// <summary>
        /// //! Record ID, контент не нужен
        /// </summary>
        uint DataRecordID { get; set; }
        /// <summary>
        /// //! Créate Date, контент не нужен
        /// </summary>
        DateTime CreationDate { get; set; }
        /// <summary>
        /// создание seznamu planu z aktualnich dat
        /// </summary>
        /// <returns></returns>
        Task<List<CrTestPlan>> GetTestplansList();
        /// <summary>
        /// zda je nastaven kodovaci tarif
        /// </summary>
        bool CodingPlanPresent { get; }
        /// <summary>
        /// zda je nastaven zkusebni tarif
        /// </summary>
        bool TestingPlanPresent { get; }
        /// <summary>
        /// zda je nastaven platny tarif
        /// </summary>
        bool TestPlanValid { get; }

        /// <summary>
        /// profil dodavaneho impulsu
        /// </summary>
        CrPulseProfile PulseProfile { get; set; }
        /// <summary>
        /// tarif inicializace a testovani
        /// </summary>
        CrTestPlan Testplan { get; set; }
        /// <summary>
        /// odpoved soupravy(zdroj,motor,front) na pozadavky impulsu
        /// </summary>
        double ResponseTime { get; set; }

        string PartNumber { get; set; }

        int Correction { get; set; }

        // The reference data the factory dialog's injector search filters on: production year
        // and week, Bosch chip family and mc version, and the object type (lot).
        int Year { get; set; }

        int Week { get; set; }

        ChipFamily ChipType { get; set; }

        McVersion Mc { get; set; }

        string Lot { get; set; }
    }
}
