using System;
using System.Xml.Serialization;

namespace Ellelin.ClientStorage
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.ellelinwhere.com/")]
    public class ClientAppConfig {
        
        private ClientDataStore dataStoreSettingsField;
        
        private int buyNowMaxNumPollField;
        
        private int activateNowMaxNumPollField;
        
        private int trialLengthDaysField;
        
        private int abortTimerLengthField;
        
        private int pollingTimerLengthField;
        
        private string devTokenField;
        
        private string serverPublicKeyField;
        
        private LicenseLevelsPrice[] licenseLevelPricesField;
        
        private string productNameField;

        public ClientAppConfig() {
            this.dataStoreSettingsField = new ClientDataStore();
        }

        /// <remarks/>
        public ClientDataStore DataStoreSettings {
            get {
                return this.dataStoreSettingsField;
            }
            set {
                this.dataStoreSettingsField = value;
            }
        }
        
        /// <remarks/>
        public int BuyNowMaxNumPoll {
            get {
                return this.buyNowMaxNumPollField;
            }
            set {
                this.buyNowMaxNumPollField = value;
            }
        }
        
        /// <remarks/>
        public int ActivateNowMaxNumPoll {
            get {
                return this.activateNowMaxNumPollField;
            }
            set {
                this.activateNowMaxNumPollField = value;
            }
        }
        
        /// <remarks/>
        public int TrialLengthDays {
            get {
                return this.trialLengthDaysField;
            }
            set {
                this.trialLengthDaysField = value;
            }
        }
        
        /// <remarks/>
        public int AbortTimerLength {
            get {
                return this.abortTimerLengthField;
            }
            set {
                this.abortTimerLengthField = value;
            }
        }
        
        /// <remarks/>
        public int PollingTimerLength {
            get {
                return this.pollingTimerLengthField;
            }
            set {
                this.pollingTimerLengthField = value;
            }
        }
        
        /// <remarks/>
        public string DevToken {
            get {
                return this.devTokenField;
            }
            set {
                this.devTokenField = value;
            }
        }
        
        /// <remarks/>
        public string ServerPublicKey {
            get {
                return this.serverPublicKeyField;
            }
            set {
                this.serverPublicKeyField = value;
            }
        }

        public LicenseLevelsPrice[] LicenseLevelPrices
        {
            get {
                return this.licenseLevelPricesField;
            }
            set {
                this.licenseLevelPricesField = value;
            }
        }
        
        /// <remarks/>
        public string ProductName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
            }
        }
    }
}
