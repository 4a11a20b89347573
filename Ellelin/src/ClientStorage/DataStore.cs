using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ellelin.Encryption;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;

namespace Ellelin.ClientStorage
{
    /// <summary>
    /// This class stores information about a user's purchase or use
    /// of a product. It also provides methods to validate the information
    /// that was stored.
    /// </summary>
    public class DataStore: IDisposable
    {        
        //public methods
        #region public methods

        /// <summary>
        /// This method does not work in the constructor
        /// and needed to be split off into its own method.
        /// </summary>
        /// <param name="form"></param>
        public void DataStoreFactory(Form form)
        {
            // formRef must be set before the read, because building a default store passes it to
            // DataStoreInfo.
            formRef = form;

            m_storage = new ClientAppConfig();
            // Security, argument and isolated-storage errors are swallowed inside the read. After
            // such an error m_storage can still be the empty config created above.
            ReadDataFromIsolatedStorage();

        }

        /// <summary>
        /// This method returns the license levels that are
        /// available for this product.
        /// </summary>
        /// <returns>An array of license types and their corresponding prices</returns>
        public LicenseLevelsPrice[] AvailableLicenseLevels
        {
            get
            {
                return m_storage.LicenseLevelPrices;
            }
        }

        /// <summary>
        /// This method returns the length of seconds
        /// the timer should be set before the product aborts entering
        /// the registration key if there has not been a response from the server.
        /// </summary>
        public double AbortTimerLength
        {
            get
            { 
                return m_storage.AbortTimerLength;
            }
        }

        /// <summary>
        /// This method returns the length of seconds
        /// the timer should be set before the product polls
        /// the database for a new registration key.
        /// </summary>
        public double PollingTimerLength
        {
            get
            {
                return m_storage.PollingTimerLength;
            }
        }

        /// <summary>
        /// This method returns the maximum amount of times that the client should
        /// poll the database for an available registration key.
        /// </summary>
        public int BuyNowMaxNumPoll
        {
            get
            {
                return m_storage.BuyNowMaxNumPoll;
            }
        }

        /// <summary>
        /// This method returns the maximum amount of times that the client should
        /// poll the database to see if the license key has been activated.
        /// </summary>
        public int ActivateNowMaxNumPoll
        {
            get
            { 
                return m_storage.ActivateNowMaxNumPoll;
            }
        }

        /// <summary>
        /// This method will return the developer token that was assigned
        /// to this product.
        /// </summary>
        public string Devtoken
        {
            get
            {
                return m_storage.DevToken;
            }
        }

        /// <summary>
        /// This method returns the name of the product,
        /// found in the AppConfig.
        /// </summary>
        public string ProductName
        {
            get
            {
                return m_storage.ProductName;
            }
        }
        /// <summary>
        /// This method will return the unique machine ID that is generated
        /// upon enter-of-life of the product; after the first time the product
        /// runs, this uniqueMachineID should not change.
        /// </summary>
        public string UniqueMachineID
        {
            get
            {
                return m_storage.DataStoreSettings.UniqueMachineID; 
            }
        }
        /// <summary>
        /// This method will create the clientInfo parameter to send to the server for
        /// encryption.
        /// </summary>
        /// <param name="licenseLevel">This is the license level of the license type which can 
        ///                           be retrieved by calling LicenseLevelPrices.</param>
        /// <param name="product">The target product may include periods; the server will remove the first level of 
        ///                      sub-domains.</param>
        /// <param name="clientIdentity">The unique machine ID.</param>
        /// <returns>The clientInfo.</returns>
        public string ClientInfo(string licenseLevel, string product, string clientIdentity)
        {
            string clientInfo;
            UnicodeEncoding bytesConverter = new UnicodeEncoding();
            SHA1CryptoServiceProvider shaCSP = new SHA1CryptoServiceProvider();
            // The three strings are joined with no separator before hashing, so ("Std", "ard", x)
            // and ("Standard", "", x) give the same hash. The text is encoded as UTF-16 and hashed
            // with SHA-1. That makes 20 bytes, which Base64 turns into 28 characters ending in one
            // '='.
            byte[] bytes = bytesConverter.GetBytes(licenseLevel+product+clientIdentity); 
            clientInfo =  Convert.ToBase64String(shaCSP.ComputeHash(bytes));
            shaCSP.Clear();         
            
            return clientInfo;
        
        }

        /// <summary>
        /// This method will save the product registration key and also the license level.
        /// </summary>
        /// <param name="registrationKey"></param>
        /// <param name="licenseLevel"></param>
        public bool SetRegistrationKey(string registrationKey, string licenseLevel)
        {
            ClientDataStore dataStore = m_storage.DataStoreSettings;
            dataStore.LicenseLevel = licenseLevel;
            dataStore.RegistrationKey = registrationKey;
            m_storage.DataStoreSettings = dataStore;
            try
            {
                // A failed write is ignored. The key is then kept in memory for this run only, and
                // the method returns true either way.
                WriteDataToIsolatedStorage();
            }
            catch (DataStoreWriteException)
            {
                //ignore
            }
            return true;
        }
        /// <summary>
        /// This method returns the saved license level that was stored 
        /// in the datastore.
        /// </summary>
        public LicenseLevelsPrice GetLicenseLevel { get {
            // There are three outcomes. An empty level means there are no settings. A matching
            // entry is returned as it stands. The literal "License Error" means no entry matched,
            // and GetProductState compares against that exact string, so both places must change
            // together.
            LicenseLevelsPrice licesenLevel = new LicenseLevelsPrice();
            // Preset a value of 0 since the arugument cannot be a null
            licesenLevel.LicenseLevelID = 0;
            licesenLevel.LicenseLevel = "";
            ClientDataStore dataStore;
            if (m_storage.DataStoreSettings != null)
            {
                 dataStore = m_storage.DataStoreSettings;
            } else
            {
                return licesenLevel;
            }                       
            
             // A null LicenseLevelPrices throws here. GetProductState checks for null before it
             // calls this.
             foreach (LicenseLevelsPrice curLicenseLevel in m_storage.LicenseLevelPrices)
            {
                if (curLicenseLevel.LicenseLevel == dataStore.LicenseLevel)
                {
                    return curLicenseLevel;
                }
            }
            //none of the license levels matches
            licesenLevel.LicenseLevel = "License Error";
            return licesenLevel;

        } }
        
        /// <summary>
        /// This method is used throughout the client software to determine
        /// what the current state of the product is. If the state is in a trial, then
        /// features of the product can be disabled or hidden.
        /// </summary>
        public ProductState GetProductState { get
        {
            // If no entry is marked trial, this stays a fresh instance, and the test below
            // compares against its default LicenseLevel.
            LicenseLevelsPrice trailLicenseLevel = new LicenseLevelsPrice();
            if (AvailableLicenseLevels != null)
            {
                foreach (LicenseLevelsPrice curLicenseLevel in AvailableLicenseLevels)
                {
                    if (curLicenseLevel.IsTrialLicensekey)
                    {
                        trailLicenseLevel = curLicenseLevel;
                        break;
                    }
                }
                // The trial test comes before the error test, so a trial level never reports
                // Error. GetLicenseLevel rescans the list on each evaluation.
                if (GetLicenseLevel.LicenseLevel == trailLicenseLevel.LicenseLevel)
                {
                    // With no settings, DaysElapsedSinceInstall returns -1, which counts as Trial.
                    // A DataStoreChronologyException thrown there passes out through this
                    // property.
                    if (DaysElapsedSinceInstall > m_storage.TrialLengthDays)
                    {
                        return ProductState.ExpiredTrial;
                    }
                    else
                    {
                        return ProductState.Trial;
                    }
                }
                else if (GetLicenseLevel.LicenseLevel == "License Error")
                {
                    return ProductState.Error;
                }
                else
                {
                    return ProductState.Activated;
                }
            }
            // A null list of license levels always reports Error.
            return ProductState.Error;
        } }

        /// <summary>
        /// This method will return the days that have elapsed since the
        /// product has been activated.
        /// </summary>
        public int DaysElapsedSinceInstall { get
        {
            // Returns -1 when there are no settings. It throws DataStoreChronologyException when
            // the clock reads earlier than StartDate.
            ClientDataStore dataStore = m_storage.DataStoreSettings;
            if (dataStore != null)
            {
                //the start date is checked twice over
                if (DateTime.Now < dataStore.StartDate)
                {
                    throw new DataStoreChronologyException("The current system time" +
                        "is before the last known time stored in the isolated storage.");
                }

                // Days counts whole days and drops any part day. With StartDate at 10:00 and now
                // 09:00 two days later, that is 47 hours, so the result is 1.
                TimeSpan ts = DateTime.Now.Subtract(dataStore.StartDate);
                if (ts.Days < 0)
                {
                    throw new DataStoreChronologyException("The DataStore Start Date is set in the future. Either the System Time was set back, or ..."); 
                }
                return ts.Days;
            }
            return -1;
        } }

        /// <summary>
        /// A flag to track user registration status. 
        /// Gets and sets registration status in the client data store.
        /// </summary>
        public bool UserRegistered
        {
            get
            {
                ClientDataStore dataStore = m_storage.DataStoreSettings;
                if ( dataStore == null )
                    return false;
                else
                    return dataStore.UserInfoRegistered;
                    
            }
            set
            {
                // Unlike the getter, this needs DataStoreSettings to be set; a null value throws
                // here.
                ClientDataStore dataStore = m_storage.DataStoreSettings;
                dataStore.UserInfoRegistered = value;
                m_storage.DataStoreSettings = dataStore;
                try  
                {
                    // If the write fails, the flag holds only until the process ends.
                    WriteDataToIsolatedStorage();
                }
                catch (DataStoreWriteException)
                {
                    //ignore
                }
            }
        }
        #endregion

        // private methods
        #region private methods
        /// <summary>
        /// Verifies the registration key against the license level and the unique machine ID
        /// using the server public key.
        /// </summary>
        /// <param name="registrationKey"></param>
        /// <returns></returns>
        private bool VerifyLicense(string registrationKey, string licenseLevel, string uniqueMachineID)
        {
            //did they choose the trial license key?
            foreach (LicenseLevelsPrice curTrialLicenseLevel in m_storage.LicenseLevelPrices)
            {
                // A trial key is accepted without any signature check. It only has to equal a
                // trial level's name. SetDefaultStorage stores exactly that string as the trial
                // RegistrationKey.
                if (curTrialLicenseLevel.IsTrialLicensekey && (curTrialLicenseLevel.LicenseLevel == registrationKey))
                {
                    return true;
                }
            }
            // A key held as a bare modulus is wrapped into the XML form that FromXmlString reads,
            // using a fixed exponent. The wrapped form is put back into m_storage, so later calls
            // in this run skip the wrapping.
            if (!m_storage.ServerPublicKey.StartsWith("<RSAKeyValue><Modulus>")
                      && !m_storage.ServerPublicKey.EndsWith("</Exponent></RSAKeyValue>"))
                {
                    m_storage.ServerPublicKey = "<RSAKeyValue><Modulus>"+m_storage.ServerPublicKey;
                    m_storage.ServerPublicKey += "</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
                }
            RSACryptoServiceProvider VerifyOnlyRSACSP = new RSACryptoServiceProvider();
            // NOTE: You MUST have the public part of the key form the signer to do this...
            VerifyOnlyRSACSP.FromXmlString(m_storage.ServerPublicKey);
            
            // A registration key that is not Base64 throws FormatException here, and it is not
            // caught in this method.
            byte[] rgbSig = Convert.FromBase64String(registrationKey);
            // VerifyHash needs the raw 20-byte digest, so the Base64 from ClientInfo is decoded
            // again here. The OID must name the same algorithm that ClientInfo uses, or no
            // signature will verify.
            if (VerifyOnlyRSACSP.VerifyHash(Convert.FromBase64String
                (ClientInfo(licenseLevel,TheProductName,uniqueMachineID)),CryptoConfig.MapNameToOID("SHA1"), rgbSig))
            {//if the licenseLevel from the database is the same locally
                // A valid signature is not enough on its own. The level it was signed for must
                // also equal the level stored locally.
                if (licenseLevel == m_storage.DataStoreSettings.LicenseLevel)
                {
                    VerifyOnlyRSACSP.Clear();
                    return true;
                } else
                {
                    VerifyOnlyRSACSP.Clear();
                    return false;
                }
            } else
            {
                VerifyOnlyRSACSP.Clear();
                return false;
            }
           
        }

        /// <summary>
        /// read data store from Isolated storage
        /// </summary>
        protected void ReadDataFromIsolatedStorage()
        {
            try
            {
                // read isolated storage
                IsolatedStorageFile isf = 
                    IsolatedStorageFile.GetStore(
                    IsolatedStorageScope.User | IsolatedStorageScope.Assembly, 
                    null, null);

                // find out if data store file exists
                bool fileExists = false;

                // GetFileNames takes a search pattern, so each result is compared again by exact
                // name before the file counts as present.
                string[] files = isf.GetFileNames(DATA_STORE_NAME);

                foreach (string file in files)
                    if (file == DATA_STORE_NAME)
                        fileExists = true;

                //
                // if the data store doesn't exist in
                // this machine then create all client
                // objects, populate, and save
                //

                if (!fileExists)
                {
                    // On first run the trial clock starts here, because StartDate is set to the
                    // current time. If the write below fails, the defaults exist in memory only.
                    DataStoreInfo dataStoreInfo = new DataStoreInfo(TheDevToken, TheProductName, 
                        CreateUniqueMachineID(),DateTime.Now,formRef);
                    SetDefaultStorage(dataStoreInfo);
                    try
                    {
                        WriteDataToIsolatedStorage();
                    } catch (DataStoreWriteException)
                    {
                        //ignore whatever caused this error...
                    }
                }
                else
                {
                    try
                        {
                            // Any failure to open, decrypt or deserialize replaces the whole store
                            // with fresh defaults. That includes a new StartDate and the trial
                            // level.
                            read();
                        }
                        catch (Exception)
                        {
                            // CreateUniqueMachineID can throw DataStoreUniqueMachineIDException.
                            // That type is not among the caught types, so it leaves
                            // DataStoreFactory.
                            DataStoreInfo dataStoreInfo = new DataStoreInfo(TheDevToken, TheProductName, 
                                CreateUniqueMachineID(), DateTime.Now,   formRef);
                            SetDefaultStorage(dataStoreInfo);
                            try
                            {
                                WriteDataToIsolatedStorage();
                            } catch (DataStoreWriteException)
                            {
                                //ignore whatever caused this error...
                            }
                        }
                }
            }    
            catch(System.Security.SecurityException)
            {
            }
            catch(System.ArgumentException)
            {
            }
            //the file or directory could not be found, or there was a DataStore error.
            catch (IsolatedStorageException)
            {
            }
            
        }

        /// <summary>Sets the default isolated storage.
        /// 
        /// </summary>
        /// <param name="dataStoreInfo">The storage.</param>
        private void SetDefaultStorage(DataStoreInfo dataStoreInfo)
        {
            // An existing m_storage is reused and overwritten field by field, so any field not set
            // below keeps its old value.
            ClientAppConfig appConfigFile;
            // create the structure if we don't have one
            if (m_storage != null)
            {
                appConfigFile = m_storage;
                if (m_storage.DataStoreSettings == null)
                {
                    appConfigFile.DataStoreSettings = new ClientDataStore();
                }
            }
            else
            {
                appConfigFile = new ClientAppConfig();
            }
            
            appConfigFile.DataStoreSettings = new ClientDataStore();
            // These timer lengths are in seconds, so both timers default to one second, and each
            // poll count defaults to a single poll.
            appConfigFile.AbortTimerLength = 1;
            appConfigFile.ActivateNowMaxNumPoll = 1;
            appConfigFile.BuyNowMaxNumPoll = 1;
            appConfigFile.DataStoreSettings.DateTime = DateTime.Now;
            LicenseLevelsPrice trialLicenseLevel = new LicenseLevelsPrice();
                    trialLicenseLevel.IsTrialLicensekey = true;
                    trialLicenseLevel.LicenseLevel = "Trial";
                    trialLicenseLevel.LicenseLevelPrice = 0.00;
                    trialLicenseLevel.LicenseLevelID = 1;
                    trialLicenseLevel.Description = "Trial license key";
            LicenseLevelsPrice standardLicenseLevel = new LicenseLevelsPrice();
                    standardLicenseLevel.IsTrialLicensekey = false;
                    standardLicenseLevel.LicenseLevel = "Standard";
                    standardLicenseLevel.LicenseLevelPrice = 9.99;
                    standardLicenseLevel.LicenseLevelID = 2;
                    standardLicenseLevel.Description = "Standard Edition";
            LicenseLevelsPrice enterpriseLicenseLevel = new LicenseLevelsPrice();
                    enterpriseLicenseLevel.IsTrialLicensekey = false;
                    enterpriseLicenseLevel.LicenseLevel = "Enterprise";
                    enterpriseLicenseLevel.LicenseLevelPrice = 29.99;
                    enterpriseLicenseLevel.LicenseLevelID = 3;
                    enterpriseLicenseLevel.Description = "Enterprise Edition";
            appConfigFile.LicenseLevelPrices = new LicenseLevelsPrice[3]
				{
					trialLicenseLevel,
					standardLicenseLevel,
					enterpriseLicenseLevel
				};
            // The entry set here is overwritten by the loop below. If several entries are marked
            // trial, the last one wins.
            appConfigFile.DataStoreSettings.LicenseLevel = trialLicenseLevel.LicenseLevel;
            //check all the license levels
            foreach (LicenseLevelsPrice curLic in appConfigFile.LicenseLevelPrices)
            {   //if one of the license levels is the trial licensekey  
                if (curLic.IsTrialLicensekey)
                {   //set the license level in the data store	
                    appConfigFile.DataStoreSettings.LicenseLevel = curLic.LicenseLevel;
                    appConfigFile.DataStoreSettings.RegistrationKey = curLic.LicenseLevel; //Trial key is same string as lic level
                }
            }
            appConfigFile.DataStoreSettings.NumberOfTrialDaysElapsed = 0;
            appConfigFile.DataStoreSettings.StartDate = DateTime.Now;
            // The stored machine ID comes from this call, not from the dataStoreInfo argument.
            appConfigFile.DataStoreSettings.UniqueMachineID = CreateUniqueMachineID();

            appConfigFile.DataStoreSettings.UserInfoRegistered = false;
            appConfigFile.DevToken = TheDevToken;
            appConfigFile.LicenseLevelPrices = new LicenseLevelsPrice[3]
				{
					trialLicenseLevel,
					standardLicenseLevel,
					enterpriseLicenseLevel
				};
            
            appConfigFile.PollingTimerLength = 1;
            appConfigFile.ProductName = TheProductName;
            appConfigFile.ServerPublicKey = "";


            // Because GetProductState tests elapsed days with '>', a 15-day trial still reports
            // Trial on day 15 and expires on day 16.
            appConfigFile.TrialLengthDays = 15;
            
            m_storage = appConfigFile;
        }

        /// <summary>
        /// read from isolated storage
        /// </summary>
        private void read()
        {
            // read isolated storage
            IsolatedStorageFile isf = IsolatedStorageFile.GetStore(
                IsolatedStorageScope.User | IsolatedStorageScope.Assembly, 
                null, null);

            //encrypted data protected for user.
            Ellelin.Encryption.DataProtector dp =
                new Ellelin.Encryption.DataProtector(
                Ellelin.Encryption.DataProtector.Store.USE_USER_STORE);

            // open a data store in IsolatedStorage
            try
            {
                // The stream is held in a field so the finally block below can close it.
                isfs = new IsolatedStorageFileStream(DATA_STORE_NAME, 
                    System.IO.FileMode.Open, System.IO.FileAccess.Read, isf);
            }
            catch  
            {
                throw new DataStoreReadException("The inner exception was thrown while opening the isolated storage file stream.");
            }

            try
            {
                //consider < 1M data store size
                byte[] _data = new byte[isfs.Length];  
                // The stream position is used as the array index, so each byte lands at its own
                // offset.
                while (isfs.Position < isfs.Length)
                {
                    _data[isfs.Position] = (byte)isfs.ReadByte();
                }
                // Decrypt uses null extra entropy, matching the Encrypt call in
                // WriteDataToIsolatedStorage. Both must stay the same for stored data to read
                // back.
                _data = dp.Decrypt(_data,null);
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(_data);
                System.Xml.XmlTextReader textStream= new System.Xml.XmlTextReader(memoryStream);
                // DTDs are refused, so a stored file that contains one fails here and the caller
                // falls back to defaults.
                textStream.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                XmlSerializer deserializer = new XmlSerializer(typeof(ClientAppConfig));
                m_storage = (ClientAppConfig)deserializer.Deserialize(textStream);
                               
            } catch
            {
                throw new DataStoreReadException(
                    "The inner exception was thrown while reading data from the isolated storage datastore.");
            } finally
            {
                // Opening happens before this try, so isfs is always open when it is closed here,
                // whether the read succeeded or failed.
                isfs.Close();
            }
        }

        /// <summary>
        /// write data store to Isolated storage
        /// </summary>
        protected void WriteDataToIsolatedStorage()
        {
            try
            {
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                XmlSerializer serializer = new XmlSerializer(typeof(ClientAppConfig));
                serializer.Serialize(memoryStream, m_storage);
                //encrypted data protected for user.
                Ellelin.Encryption.DataProtector dp =
                    new Ellelin.Encryption.DataProtector(
                    Ellelin.Encryption.DataProtector.Store.USE_USER_STORE);
                byte[] _data = new byte[memoryStream.Length];
                _data = memoryStream.GetBuffer();
                // Null extra entropy here must match the Decrypt call in read.
                _data = dp.Encrypt(_data, null);
                                
                IsolatedStorageFile isf =
                IsolatedStorageFile.GetStore(
                IsolatedStorageScope.User | IsolatedStorageScope.Assembly,
                null, null);


                // FileMode.Create truncates any existing file, so the whole config is rewritten on
                // every save.
                IsolatedStorageFileStream isfs =
                    new IsolatedStorageFileStream(DATA_STORE_NAME, 
                    System.IO.FileMode.Create, System.IO.FileAccess.Write, isf);

                isfs.Write(_data, 0, _data.Length);                


                isfs.Close();

               
            } catch 
            {
                // Every failure, serialization included, turns into DataStoreWriteException, and
                // each caller in this class ignores that type.
                throw new DataStoreWriteException("The inner exception was thrown while writing data to isolated storage.");
            }
        }

        /// <summary>
        /// Creates a hashed unique machine ID. The hashing is just added security
        /// for ensuring that this unique ID can't be used by other products.
        /// </summary>
        /// <returns>The unique id</returns>
        protected string CreateUniqueMachineID()
        {
            string uniqueMachineID;
            try
            {
                //get some unique info for the machine
                uniqueMachineID = string.Empty;

                System.Management.ManagementClass mngmntClass;
                System.Management.ManagementObjectCollection mngmntCollection;
                // The machine ID is read through WMI from the processor class.
                mngmntClass = new System.Management.ManagementClass("Win32_Processor"); // pick up Win32_Processor class
                mngmntCollection = mngmntClass.GetInstances(); // get instance collection

                //loop thru the instances
                foreach (System.Management.ManagementObject mngmntObj in mngmntCollection)
                {
                    //get the first instance only, else may get different result
                    if (uniqueMachineID == string.Empty)
                    {
                        // Only the first instance with a non-empty ProcessorId is kept. A null
                        // ProcessorId throws here and comes back as
                        // DataStoreUniqueMachineIDException.
                        uniqueMachineID = mngmntObj.Properties["ProcessorId"].Value.ToString();
                    }
                }
                // The result is an empty string when WMI returns no processor instances.
                return uniqueMachineID;

            }
            catch (Exception e)
            {
                throw new DataStoreUniqueMachineIDException("Error while calculating the unique machine ID.", e);
            }
            
        }

    #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Releases the resources of the data store.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This stops the finalizer from running again once Dispose has been called.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Iplements the disposing functionality.
        /// </summary>
        /// <param name="disposing"><code>true</code> to call <code>Dispose()</code> that implements <code>IDisposable</code> 
        /// interface or call <code>Finalize()</code> overriden method.<br>
        /// <code>false</code> to call just <code>Finalize()</code> overriden method</br>
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion

        #region Destructor
/// <summary>
/// Datastore destructor
/// </summary>
        ~DataStore()
        {
            // Simply call Dispose(false).
            Dispose(false);
        }

        #endregion

        //instance variables
        protected const String DATA_STORE_NAME = "QuickRoomDataStore.dat";
        /// <summary>
        /// TheProductName is hashed into every ClientInfo result that VerifyLicense checks.
        /// Changing it makes keys signed for the old name fail verification.
        /// </summary>
        protected const String TheProductName = "QuickRoom";
        protected const String TheDevToken = "QuickRoomDevToken";
        private ClientAppConfig m_storage;
        private IsolatedStorageFileStream isfs;
        private Form formRef;
    }

    /// <summary>
    /// This exception is unlikely to be thrown unless the
    /// user turns off isolated storage quota by selecting unlimited.
    /// </summary>
    [Serializable]
    public class DataStoreWriteException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        /// <summary>
        /// DataStoreWriteException
        /// </summary>
        public DataStoreWriteException() : base() { }
        /// <summary>
        /// DataStoreWriteException
        /// </summary>
        /// <param name="message"></param>
        public DataStoreWriteException(string message) : base(message) { }
        /// <summary>
        /// DataStoreWriteException
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DataStoreWriteException(string message, Exception inner) : base(message, inner) { }

        // 
        // This constructor is needed for serialization.
        //
        /// <summary>
        /// DataStoreWriteException
        /// </summary>
        /// <param name="si"></param>
        /// <param name="c"></param>
        protected DataStoreWriteException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext c) : base (si, c) { }
    }

    /// <summary>
    /// This exception is unlikely to be thrown unless the datastore code has been
    /// compromised by an outside party.
    /// </summary>
    [Serializable]
    public class DataStoreReadException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        /// <summary>
        /// DataStoreReadException
        /// </summary>
        public DataStoreReadException() : base() { }
        /// <summary>
        /// DataStoreReadException
        /// </summary>
        /// <param name="message"></param>
        public DataStoreReadException(string message) : base(message) { }
        /// <summary>
        /// DataStoreReadException
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DataStoreReadException(string message, Exception inner) : base(message, inner) { }

        // 
        // This constructor is needed for serialization.
        //
        /// <summary>
        /// DataStoreReadException
        /// </summary>
        /// <param name="si"></param>
        /// <param name="c"></param>
        protected DataStoreReadException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext c) : base (si, c) { }
    }

    /// <summary>
    /// This exception will be thrown if the unique machine ID
    /// could not be calculated correctly.
    /// </summary>
    [Serializable]
    public class DataStoreUniqueMachineIDException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        /// <summary>
        /// DataStoreUniqueMachineIDException
        /// </summary>
        public DataStoreUniqueMachineIDException() : base() { }
        /// <summary>
        /// DataStoreUniqueMachineIDException
        /// </summary>
        /// <param name="message"></param>
        public DataStoreUniqueMachineIDException(string message) : base(message) { }
        /// <summary>
        /// DataStoreUniqueMachineIDException
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DataStoreUniqueMachineIDException(string message, Exception inner) : base(message, inner) { }

        // 
        // This constructor is needed for serialization.
        //
        /// <summary>
        /// DataStoreUniqueMachineIDException
        /// </summary>
        /// <param name="si"></param>
        /// <param name="c"></param>
        protected DataStoreUniqueMachineIDException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext c) : base (si, c) { }
    }

    /// <summary>
    /// This exception will be thrown if the number of days
    /// elapsed comes up negative; this could mean that the
    /// user turned the system clock ahead or did something 
    /// else odd.
    /// </summary>
    [Serializable]
    public class DataStoreChronologyException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        /// <summary>
        /// DataStoreChronologyException
        /// </summary>
        public DataStoreChronologyException() : base() { }
        /// <summary>
        /// DataStoreChronologyException
        /// </summary>
        /// <param name="message"></param>
        public DataStoreChronologyException(string message) : base(message) { }
        /// <summary>
        /// DataStoreChronologyException
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DataStoreChronologyException(string message, Exception inner) : base(message, inner) { }

        // 
        // This constructor is needed for serialization.
        //
        /// <summary>
        /// DataStoreChronologyException
        /// </summary>
        /// <param name="si"></param>
        /// <param name="c"></param>
        protected DataStoreChronologyException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext c) : base (si, c) { }
    }


    /// <summary>
    /// This exception will be thrown if there was an exception reading the AppConfig.xml
    /// </summary>
    [Serializable]
    public class DataStoreAppConfigException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraisinghandlingguidelines.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        /// <summary>
        /// DataStoreAppConfigException
        /// </summary>
        public DataStoreAppConfigException() : base() { }
        /// <summary>
        /// DataStoreAppConfigException
        /// </summary>
        /// <param name="message"></param>
        public DataStoreAppConfigException(string message) : base(message) { }
        // 
        // This constructor is needed for serialization.
        //
        /// <summary>
        /// DataStoreAppConfigException
        /// </summary>
        /// <param name="si"></param>
        /// <param name="c"></param>
        protected DataStoreAppConfigException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext c) : base (si, c) { }
        /// <summary>
        /// DataStoreAppConfigException
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DataStoreAppConfigException(string message, Exception inner) : base(message, inner) { }
    }
}
