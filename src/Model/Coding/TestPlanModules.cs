using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cascade.Model.Coding
{
    /// <summary>
    /// One Module element of the import file. Its attributes map to TypeOfModule and ID, and its
    /// child Command elements map to ModuleCommands.
    /// </summary>
    public class ModuleType
    {
        #region Member Variables
        private List<CommandType> commands;
        private string type;
        private string id;
        #endregion

        #region Properties
        /// <summary>
        /// The type of module this is
        /// </summary>
        [XmlAttribute("ModuleType")]
        public string TypeOfModule
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// The ID of this module from the TestPlan Well
        /// </summary>
        [XmlAttribute("ID")]
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// The list of commands for this module
        /// </summary>
        [XmlElement("Command")]
        public List<CommandType> ModuleCommands
        {
            get { return commands; }
            set { commands = value; }
        }
        #endregion


    }

    /// <summary>
    /// One Command element of a module. StepNumber is read as given and is not checked for order or
    /// duplicates against other commands.
    /// </summary>
    public class CommandType
    {
        #region Member Variables
        private List<CommandParameter> parameters;
        private int stepNumber;
        private string type;
        private string id;
        #endregion

        #region Properties
        /// <summary>
        /// The list of parameters for this command
        /// </summary>
        [XmlElement("Parameter")]
        public List<CommandParameter> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// The step number of this command
        /// </summary>
        [XmlAttribute("StepNumber")]
        public int StepNumber
        {
            get { return stepNumber; }
            set { stepNumber = value; }
        }

        /// <summary>
        /// The type of command this command is
        /// </summary>
        [XmlAttribute("CommandType")]
        public string TypeOfCommand
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// The ID of this command from the TestPlan Well
        /// </summary>
        [XmlAttribute("ID")]
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// One Parameter element of a command. Value and ComboValue are kept as raw strings and are not
    /// parsed here.
    /// </summary>
    public class CommandParameter
    {
        #region Member Variables
        private int number;
        private int valueType;
        private string id;
        private string value;
        private string comboValue;
        #endregion

        #region Properties
        /// <summary>
        /// The Parameter number of this parameter
        /// </summary>
        [XmlAttribute("Number")]
        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// The type of the value of this parameter
        /// </summary>
        [XmlAttribute("Type")]
        public int ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        /// <summary>
        /// The parameter ID of this parameter
        /// </summary>
        [XmlAttribute("ID")]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The Value of this parameter
        /// </summary>
        [XmlAttribute("Value")]
        public string Value
        {
            get { return value; }
            // The "this." prefix is needed because the field shares its name with the setter's
            // implicit value parameter.
            set { this.value = value; }
        }

        /// <summary>
        /// The ComboBox Value
        /// </summary>
        [XmlAttribute("ComboValue")]
        public string ComboValue
        {
            get { return comboValue; }
            set { comboValue = value; }
        }
        #endregion
    }
}
