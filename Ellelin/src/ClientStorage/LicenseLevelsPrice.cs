using System;
using System.Xml.Serialization;

namespace Ellelin.ClientStorage
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ellelinwhere.com/")]
    public class LicenseLevelsPrice
    {
        private string descriptionField;

        private int licenseLevelIDField;

        private bool isTrialLicensekeyField;

        private string licenseLevelField;

        private double licenseLevelPriceField;

        /// <remarks/>
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public int LicenseLevelID
        {
            get
            {
                return this.licenseLevelIDField;
            }
            set
            {
                this.licenseLevelIDField = value;
            }
        }

        /// <remarks/>
        public bool IsTrialLicensekey
        {
            get
            {
                return this.isTrialLicensekeyField;
            }
            set
            {
                this.isTrialLicensekeyField = value;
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
        public double LicenseLevelPrice
        {
            get
            {
                return this.licenseLevelPriceField;
            }
            set
            {
                this.licenseLevelPriceField = value;
            }
        }
    }
}
