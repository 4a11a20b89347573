/*
 * Tests the trial store the add-in keeps through DataStore. Open builds a store the way the add-in
 * does, which loads or creates its file. ReadStore and WriteStore open that file directly: it is
 * XML-serialized ClientAppConfig, encrypted with DataProtector's user store. WriteStore lets a
 * test plant a start date or licence level and check how a fresh DataStore reads it. Reset deletes
 * the file around every test here, and AddinTests and BuyNowTests call Reset and Open as well.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Ellelin.ClientStorage;
using Ellelin.Encryption;
using Xunit;

namespace QuickRoom.Tests
{
    /// <summary>
    /// The trial store as the add-in uses it: new DataStore() then DataStoreFactory(form).
    /// </summary>
    public class DataStoreTests : IDisposable
    {
        internal static DataStore Open()
        {
            DataStore store = new DataStore();
            store.DataStoreFactory(null);
            return store;
        }

        /// <summary>
        /// The file that DataStore reads and writes: its isolated storage (Ellelin's) under
        /// Mono's folder for it.
        /// </summary>
        private static string[] StoreFiles()
        {
            // Searches every folder under the isolated-storage root, so the file is found whatever
            // scope folder it lies in. A missing root gives an empty array, not an exception.
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".isolated-storage");
            return Directory.Exists(root) ? Directory.GetFiles(root, "QuickRoomDataStore.dat", SearchOption.AllDirectories) : new string[0];
        }

        private static ClientAppConfig ReadStore()
        {
            // Opening a store first makes sure the file exists. Without it, StoreFiles()[0] would
            // throw when no store has been written yet.
            Open();
            byte[] data = new DataProtector(DataProtector.Store.USE_USER_STORE).Decrypt(File.ReadAllBytes(StoreFiles()[0]), null);
            return (ClientAppConfig)new XmlSerializer(typeof(ClientAppConfig)).Deserialize(new MemoryStream(data));
        }

        /// <summary>
        /// Writes a store as the program writes it: serialized, encrypted, into DataStore's file.
        /// </summary>
        private static void WriteStore(ClientAppConfig config)
        {
            MemoryStream xml = new MemoryStream();
            new XmlSerializer(typeof(ClientAppConfig)).Serialize(xml, config);
            // Overwrites the first file StoreFiles finds, so a store must already exist there, as
            // ReadStore ensures.
            File.WriteAllBytes(StoreFiles()[0], new DataProtector(DataProtector.Store.USE_USER_STORE).Encrypt(xml.ToArray(), null));
        }

        /// <summary>
        /// Removes the store, so that the next DataStore starts a new trial.
        /// </summary>
        internal static void Reset()
        {
            foreach (string file in StoreFiles())
                File.Delete(file);
        }

        public DataStoreTests()
        {
            Reset();
        }

        public void Dispose()
        {
            Reset();
        }

        [Fact]
        public void NewStoreIsATrial()
        {
            DataStore store = Open();
            Assert.Equal("Trial", store.GetLicenseLevel.LicenseLevel);
            Assert.Equal(ProductState.Trial, store.GetProductState);
            Assert.Equal(0, store.DaysElapsedSinceInstall);
            Assert.False(string.IsNullOrEmpty(store.UniqueMachineID));
            // A second store on the same machine reports the same machine ID.
            Assert.Equal(store.UniqueMachineID, Open().UniqueMachineID);
        }

        [Fact]
        public void RegistrationIsSavedEncryptedAndReadBack()
        {
            DataStore store = Open();
            store.SetRegistrationKey("KEY-123", "Standard");
            store.UserRegistered = true;

            DataStore again = Open();
            Assert.Equal("Standard", again.GetLicenseLevel.LicenseLevel);
            Assert.True(again.UserRegistered);
            Assert.Equal(ProductState.Activated, again.GetProductState);
            // Decrypting the raw file shows the key itself was written to disk, not only kept in
            // memory.
            Assert.Equal("KEY-123", ReadStore().DataStoreSettings.RegistrationKey);
        }

        [Fact]
        public void StoredStatesAreReadAsTheProgramWroteThem()
        {
            ClientAppConfig config = ReadStore();
            // A start date one day past the trial length makes a fresh store report ExpiredTrial.
            config.DataStoreSettings.StartDate = DateTime.Now.AddDays(-(config.TrialLengthDays + 1));
            WriteStore(config);
            Assert.Equal(ProductState.ExpiredTrial, Open().GetProductState);

            config.DataStoreSettings.StartDate = DateTime.Now.AddDays(2);
            WriteStore(config);
            DataStore future = Open();
            // A start date two days in the future makes the elapsed-days property throw
            // DataStoreChronologyException instead of returning a negative count.
            Assert.Throws<DataStoreChronologyException>(() => future.DaysElapsedSinceInstall);

            config.DataStoreSettings.StartDate = DateTime.Now;
            config.DataStoreSettings.LicenseLevel = "Platinum";
            WriteStore(config);
            // A licence level other than those the program writes, such as "Platinum", gives
            // ProductState.Error.
            Assert.Equal(ProductState.Error, Open().GetProductState);
        }
    }
}
