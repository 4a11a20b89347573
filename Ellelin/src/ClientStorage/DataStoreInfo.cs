/*
 * Bundles a developer id, product name, unique client id, start time and a Form reference into one
 * holder with read-only properties and no setters, so the values are fixed at construction.
 */
using System;
using System.Windows.Forms;

namespace Ellelin.ClientStorage
{
    public class DataStoreInfo
    {
        private string _devId;
        private string _productname;
        private string _uniqueClientId;
        private DateTime _dateTime;
        private Form _form;

        /// <summary>
        /// Each argument is stored as given with no checks, so null strings or a null form come
        /// back unchanged from the getters.
        /// </summary>
        public DataStoreInfo(string devId, string productName, string uniqueClientId, DateTime startDateTime, Form form)
        {
            _devId = devId;
            _productname = productName;
            _uniqueClientId = uniqueClientId;
            _dateTime = startDateTime;
            _form = form;
        }

        public Form FormRef
        {
            get { return _form; }
        }
        public DateTime StartDateTime
        {
            get { return _dateTime; }
        }
        public string DevId
        {
            get { return _devId; }
        }
        public string ProductName
        {
            get { return _productname; }
        }
        public string UniqueClientId
        {
            get { return _uniqueClientId; }
        }
    }
}
