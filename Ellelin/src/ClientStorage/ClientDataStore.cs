using System;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Ellelin.ClientStorage
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ellelinwhere.com/")]
    public class ClientDataStore
    {
        private string registrationKeyField;

        private System.DateTime dateTimeField;

        private string licenseLevelField;

        private int numberOfTrialDaysElapsedField;

        private System.DateTime startDateField;

        private bool userInfoRegisteredField;

        private string uniqueMachineIDField;

        /// <remarks/>
        public string RegistrationKey
        {
            get
            {
                return this.registrationKeyField;
            }
            set
            {
                this.registrationKeyField = value;
            }
        }

        /// <remarks/>
        public System.DateTime DateTime
        {
            get
            {
                return this.dateTimeField;
            }
            set
            {
                this.dateTimeField = value;
            }
        }

        /// <remarks/>
        public string LicenseLevel
        {
            get
            {
                return this.licenseLevelField;
            }
            set
            {
                this.licenseLevelField = value;
            }
        }

        /// <remarks/>
        public int NumberOfTrialDaysElapsed
        {
            get
            {
                return this.numberOfTrialDaysElapsedField;
            }
            set
            {
                this.numberOfTrialDaysElapsedField = value;
            }
        }

        /// <remarks/>
        public System.DateTime StartDate
        {
            get
            {
                return this.startDateField;
            }
            set
            {
                this.startDateField = value;
            }
        }

        /// <remarks/>
        public bool UserInfoRegistered
        {
            get
            {
                return this.userInfoRegisteredField;
            }
            set
            {
                this.userInfoRegisteredField = value;
            }
        }

        /// <remarks/>
        public string UniqueMachineID
        {
            get
            {
                return this.uniqueMachineIDField;
            }
            set
            {
                this.uniqueMachineIDField = value;
            }
        }
    }
}
