namespace Cascade.Model.Testplans
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using DeviceCommunication;
    using Newtonsoft.Json;

    /// <summary>
    /// Utility class for test plan variants.
    /// A test plan variant contains various stat information about what tests gave specific results.
    /// </summary>
    [Serializable()]
    public class TestplanVariant
    {
        /// <summary>
        /// Sets the name and test code for this variant
        /// </summary>
        /// <param name="name">Name of the variant</param>
        /// <param name="testcode">Variant test association code</param>
        public TestplanVariant(String name, String testcode)
        {
            this.Name = name;
            this.Association = testcode;
            // The three getters read this.Parameters, which is still null here, so each returns an
            // empty list and the variant starts with no parameters.
            this.Parameters = new VariantParameters(this.GetValidatorVariant(), this.GetEolOverrideVariant(), this.GetTemperatureVariant());
        }

        /// <summary>
        /// Parameterless constructor for serialization.
        /// </summary>
        public TestplanVariant()
        {
            // do nothing;
        }

        /// <summary>
        /// Gets or sets the test code for the validator.
        /// Currently not in use.
        /// </summary>
        public string Variant { get; set; }

        /// <summary>
        /// Gets or sets the association code for this variant, used in identifying which variant to
        /// apply to given product code. 
        /// </summary>
        public string Association { get; set; }

        /// <summary>
        /// Gets or sets the name of the test plan variant, the name is used in identifying the 
        /// variant inside the control of cascade. 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination was unable to complete. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> NoRun { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination had a pass result. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> Pass { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination had a 
        /// warning result, a warning result is a deviation from the pass limit that doesn't 
        /// have a boundary for error. This is set for parametric product limits and has the 
        /// equal pass and warning values. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> Warning { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination had a value input error when setting limits.
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> ValueInputError { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination had a pass result, but required attention. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> PassStopOnError { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination had a failed result. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> Fail { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination had a failed result, but was ignored by operator. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> FailIgnore { get; set; }

        /// <summary>
        /// Gets or sets number of time a specific Step, Limit id, and result combination had a skipped result, because of failed step. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public List<StatisticsPropertyGroup> FailSkipped { get; set; }

        /// <summary>
        /// Gets or sets list of properties that was changed when the variant was created. 
        /// </summary>
        [XmlElement(Namespace = CoreConfig.NAMESPACE)]
        public VariantParameters Parameters { get; set; }

        /// <summary>
        /// Increments the number of instances that had a Noncompleting result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void NoRunUpdate(String stepid, int limitid)
        {
            // AddOrIncrementType returns the list to keep, so the result must be assigned back.
            // This lets a null list become a new one on the first count.
            this.NoRun = StatisticsPropertyGroup.AddOrIncrementType(this.NoRun, stepid, limitid);
        }

        /// <summary>
        /// Clears the number of instances that had a No Run result for the specified step and limit combination. 
        /// </summary>
        /// <param name="limitId">identification number for test in question</param>
        public void ClearStatisticsForLimitsWithId(int limitId)
        {
            // Every statistics list, FailSkipped included, drops its counts for this limit id.
            this.NoRun = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.NoRun, limitId);
            this.Pass = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.Pass, limitId);
            this.Fail = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.Fail, limitId);
            this.FailIgnore = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.FailIgnore, limitId);
            this.FailSkipped = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.FailSkipped, limitId);
            this.PassStopOnError = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.PassStopOnError, limitId);
            this.ValueInputError = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.ValueInputError, limitId);
            this.Warning = StatisticsPropertyGroup.removeStatisticsWithLimitId(this.Warning, limitId);
        }

        /// <summary>
        /// Increments the number of instances that had a Pass result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void PassUpdate(String stepid, int limitid)
        {
            this.Pass = StatisticsPropertyGroup.AddOrIncrementType(this.Pass, stepid, limitid);
        }

        /// <summary>
        /// Increments the number of instances that had a warning result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void WarningUpdate(String stepid, int limitid)
        {
            this.Warning = StatisticsPropertyGroup.AddOrIncrementType(this.Warning, stepid, limitid);
        }

        /// <summary>
        /// Increments the number of instances that had a value input error result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void ValueInputErrorUpdate(String stepid, int limitid)
        {
            this.ValueInputError = StatisticsPropertyGroup.AddOrIncrementType(this.ValueInputError, stepid, limitid);
        }

        /// <summary>
        /// Increments the number of instances that had a Pass result but stopped for operator result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void PassStopOnErrorUpdate(String stepid, int limitid)
        {
            this.PassStopOnError = StatisticsPropertyGroup.AddOrIncrementType(this.PassStopOnError, stepid, limitid);
        }

        /// <summary>
        /// Increments the number of instances that had a Failed result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void FailUpdate(String stepid, int limitid)
        {
            this.Fail = StatisticsPropertyGroup.AddOrIncrementType(this.Fail, stepid, limitid);
        }

        /// <summary>
        /// Increments the number of instances that had a Ignored result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void FailIgnoreResultUpdate(String stepid, int limitid)
        {
            this.FailIgnore = StatisticsPropertyGroup.AddOrIncrementType(this.FailIgnore, stepid, limitid);
        }

        /// <summary>
        /// Increments the number of instances that had a Skipped result for the specified step and limit combination. 
        /// </summary>
        /// <param name="stepid">Test step the executed</param>
        /// <param name="limitid">Test that was run</param>
        public void FailSkippedResultUpdate(String stepid, int limitid)
        {
            this.FailSkipped = StatisticsPropertyGroup.AddOrIncrementType(this.FailSkipped, stepid, limitid);
        }

        /// <summary>
        /// Clears the current stored statistics
        /// </summary>
        public void ClearStatistics()
        {
            // Setting the lists to null, rather than emptying them, means ToXmlElement writes no
            // statistics elements for this variant until a new count is added.
            this.Pass = null;
            this.NoRun = null;
            this.Fail = null;
            this.FailIgnore = null;
            this.FailSkipped = null;
            this.ValueInputError = null;
            this.Warning = null;
            this.PassStopOnError = null;
        }

        /// <summary>
        /// Duplicates the current TestplanVariant
        /// </summary>
        /// <returns>Returns a new TestplanVariant that has the same associations, name and parameters as this one.</returns>
        public TestplanVariant Duplicate()
        {
            // The statistics lists are not carried over, so the copy starts with no counts.
            // Parameters is rebuilt from the filtered getters, so only step, limit and temperature
            // parameters survive; any other parameter kind is dropped.
            return new TestplanVariant
            {
                Association = this.Association,
                Name = this.Name,
                Variant = this.Variant,
                Parameters = new VariantParameters(this.GetValidatorVariant(), this.GetEolOverrideVariant(), this.GetTemperatureVariant())
            };
        }

        /// <summary>
        /// Returns a representation of this variant as an XmlElement
        /// </summary>
        /// <param name="variant">Xml element containing this variant</param>
        /// <returns>The <see cref="XmlNode"/> containing the representation of this variant</returns>
        public XmlElement ToXmlElement(XmlElement variant)
        {
            // Variants built by the parameterless constructor can arrive here with no Parameters.
            // In that case they get an empty set before the Add calls below.
            if (this.Parameters == null)
            {
                this.Parameters = new VariantParameters(this.GetValidatorVariant(), this.GetEolOverrideVariant(), this.GetTemperatureVariant());
            }

            // The Add calls take lists filtered out of Parameters itself, so each parameter is
            // offered back to the same set it came from. How duplicates are handled depends on
            // VariantParameters.
            this.Parameters.AddLimits(this.GetValidatorVariant());
            this.Parameters.AddOverrides(this.GetEolOverrideVariant());
            this.Parameters.AddTemperature(this.GetTemperatureVariant());

            variant.SetAttribute("VariantName", this.Name);
            variant.SetAttribute("VariantAssociation", this.Association);

            // A null list writes no element at all. An empty list still writes an empty element,
            // so "never counted" and "cleared to empty" serialize differently.
            if (this.NoRun != null)
            {
                var noruns = variant.OwnerDocument.CreateElement("NoRunStatistics");
                foreach (var item in this.NoRun)
                {
                    // Each statistic is written as a "Type" child created in the variant's own
                    // document. Nodes from another document cannot be appended.
                    noruns.AppendChild(item.ToXmlElement(noruns.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(noruns);
            }

            if (this.Pass != null)
            {
                var pass = variant.OwnerDocument.CreateElement("PassStatistics");
                foreach (var item in this.Pass)
                {
                    pass.AppendChild(item.ToXmlElement(pass.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(pass);
            }

            if (this.Warning != null)
            {
                XmlElement warning = variant.OwnerDocument.CreateElement("WarningStatistics");
                foreach (var item in this.Warning)
                {
                    warning.AppendChild(item.ToXmlElement(warning.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(warning);
            }

            if (this.ValueInputError != null)
            {
                XmlElement valueinputerror = variant.OwnerDocument.CreateElement("ValueInputErrorStatistics");
                foreach (var item in this.ValueInputError)
                {
                    valueinputerror.AppendChild(item.ToXmlElement(valueinputerror.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(valueinputerror);
            }

            if (this.PassStopOnError != null)
            {
                XmlElement passstoponerror = variant.OwnerDocument.CreateElement("PassStopOnErrorStatistics");
                foreach (var item in this.PassStopOnError)
                {
                    passstoponerror.AppendChild(item.ToXmlElement(passstoponerror.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(passstoponerror);
            }

            if (this.Fail != null)
            {
                XmlElement fail = variant.OwnerDocument.CreateElement("FailStatistics");
                foreach (var item in this.Fail)
                {
                    fail.AppendChild(item.ToXmlElement(fail.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(fail);
            }

            if (this.FailIgnore != null)
            {
                XmlElement failignore = variant.OwnerDocument.CreateElement("FailIgnoreStatistics");
                foreach (var item in this.FailIgnore)
                {
                    failignore.AppendChild(item.ToXmlElement(failignore.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(failignore);
            }

            if (this.FailSkipped != null)
            {
                XmlElement failSkipped = variant.OwnerDocument.CreateElement("FailSkippedStatistics");
                foreach (var item in this.FailSkipped)
                {
                    failSkipped.AppendChild(item.ToXmlElement(failSkipped.OwnerDocument.CreateElement("Type")));
                }

                variant.AppendChild(failSkipped);
            }

            // The element is built first and attached only if some parameter wrote a child into
            // it, so an empty set adds no AdditionalParameters element.
            XmlElement paramsElement = variant.OwnerDocument.CreateElement("AdditionalParameters");
            foreach (TpVariantParameter item in this.Parameters.ParameterList)
            {
                item.ToXml(paramsElement);
            }

            if (paramsElement.HasChildNodes)
            {
                variant.AppendChild(paramsElement);
            }

            return variant;
        }

        private List<TpVariantParameter> GetEolOverrideVariant()
        {
            List<TpVariantParameter> eolOverrideVariant = new List<TpVariantParameter>();

            if (this.Parameters != null)
            {
                foreach (TpVariantParameter item in this.Parameters.ParameterList)
                {
                    // Only step parameters are collected here. Each parameter lands in at most one
                    // of the three lists, according to its runtime type.
                    if (item is StepVariantParameter)
                    {
                        eolOverrideVariant.Add(item);
                    }
                }
            }

            return eolOverrideVariant;
        }

        /// <summary>
        /// Only limit parameters are collected. The list is empty when Parameters is null.
        /// </summary>
        private List<TpVariantParameter> GetValidatorVariant()
        {
            List<TpVariantParameter> validatorVariant = new List<TpVariantParameter>();

            if (this.Parameters != null)
            {
                foreach (TpVariantParameter item in this.Parameters.ParameterList)
                {
                    if (item is LimitVariantParameter)
                    {
                        validatorVariant.Add(item);
                    }
                }
            }

            return validatorVariant;
        }

        /// <summary>
        /// Only temperature parameters are collected. The list is empty when Parameters is null.
        /// </summary>
        private List<TpVariantParameter> GetTemperatureVariant()
        {
            var temperatureVariant = new List<TpVariantParameter>();

            if (this.Parameters != null)
            {
                foreach (TpVariantParameter item in this.Parameters.ParameterList)
                {
                    if (item is TemperatureParameter)
                    {
                        temperatureVariant.Add(item);
                    }
                }
            }

            return temperatureVariant;
        }
    }
}
