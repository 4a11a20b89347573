using System;
using System.Diagnostics;
using Ellelin.ClientStorage;
using System.Text;
using System.Windows.Forms;
using System.Web;

namespace Ellelin.SwReg
{
    public class SwReg
    {
        //Order URL required parameters
        private string _DeliveryID; //d  
        private string _Quantity; //q 
        private string _ShopID; //s 

        //Order URL optional parameters
        private string _VariationID; //v
        private string _ProductID; //p 
        private string _Redisplay; //r  
        private string _ClearBasket; //c  
        private string _Language; //l 
        private string _ContinueShoppingLink; //h 
        private string _BypassBasket; //b 
        private string _AffiliateID; //a  
        private string _PromoCode; //k   
        private string _UserText; //t  
        private string _HideUserText; //x   

        //Variable Pricing Parameters
        private string _VariationDelivery; //vp9 (variation):vp1 (delivery)
        private string _VariablePricing; //vp8amount (amount):vp6qty (minimum quantity):vp7desc (description of amount)

        //Skip Display of Form Parameters
        private string _ZeroItemFlag; //ZS 
        private string _TestOrderFlag; //to 

        //Data Storage
        private DataStore dataStore;
        

        public SwReg(Form formRef)
        {
            this.dataStore = new DataStore();
            // The factory runs before the constructor reads UniqueMachineID below, so the
            // identifier sent as user text comes from the prepared store.
            this.dataStore.DataStoreFactory(formRef);
            
            this._DeliveryID = "0";

            //quantity min should be 1
            this._Quantity = "1";

            //ShopID from swreg.org
            this._ShopID = "YOUR_SHOP_ID";

            //Blank means that the user will get a selection list
            this._VariationID = "";
            
            //Specific product to purchase
            this._ProductID = "YOUR_SHOP_ID-2";

            //Cash referal reward
            this._AffiliateID = "100";

            //free text in the UserText field, appear in the receipt and notifies author letter
            this._UserText = this.dataStore.UniqueMachineID;

            //0 = usertext appears on the invoice
            //1 = usertext does not appear on the invoice, but still exists
            this._HideUserText = "1";

            //Allows you to submit test credit card transactions without running them through your account
            //set to "" if this isn't a test or leave it alone
            this._TestOrderFlag = "";
        }

        /// <summary>
        /// Opens the order page and returns at once without waiting for the purchase. Dispose frees
        /// only this Process object, not the running browser.
        /// </summary>
        public void Handlepayment()
        {
            // The first creates an instance of the Process class.
            Process newProcess = new Process();

            // Start the process and supply a file location
            // the .exe file resides in.
            newProcess.StartInfo.FileName = "IExplore.exe";

            // Order page URL as the browser's argument
            newProcess.StartInfo.Arguments = this.generateSwRegURL();

            // Start the process.
            newProcess.Start();

            // Once we have started the process, we can deallocate the 
            // associated process 
            newProcess.Dispose();
        }

        private string generateSwRegURL()
        {
            StringBuilder sb = new StringBuilder();

            // The shop parameter always comes first after "?", so every later one starts with "&".
            // Values are URL-encoded so a machine ID holding spaces or "&" stays one parameter.
            sb.AppendFormat("https://usd.swreg.org/cgi-bin/s.cgi?s={0}", HttpUtility.UrlEncode(this._ShopID));

            // Null or empty fields are left out of the URL entirely. With the constructor defaults
            // the query is s, p, d=0, q=1, a=100, t=machine ID when set, x=1, and no TestOrder.
            if (!String.IsNullOrEmpty(this._ProductID))
            {
                sb.AppendFormat("&p={0}", HttpUtility.UrlEncode(this._ProductID));
            }
            if (!String.IsNullOrEmpty(this._VariationID))
            {
                sb.AppendFormat("&v={0}", HttpUtility.UrlEncode(this._VariationID));
            }
            if (!String.IsNullOrEmpty(this._DeliveryID))
            {
                sb.AppendFormat("&d={0}", HttpUtility.UrlEncode(this._DeliveryID));
            }
            if (!String.IsNullOrEmpty(this._Quantity))
            {
                sb.AppendFormat("&q={0}", HttpUtility.UrlEncode(this._Quantity));
            }
            if (!String.IsNullOrEmpty(this._AffiliateID))
            {
                sb.AppendFormat("&a={0}", HttpUtility.UrlEncode(this._AffiliateID));
            }
            if (!String.IsNullOrEmpty(this._UserText))
            {
                sb.AppendFormat("&t={0}", HttpUtility.UrlEncode(this._UserText));
            }
            if (!String.IsNullOrEmpty(this._HideUserText))
            {
                sb.AppendFormat("&x={0}", HttpUtility.UrlEncode(this._HideUserText));
            }
            // TestOrder is sent only when the flag is non-empty.
            if (!String.IsNullOrEmpty(this._TestOrderFlag))
            {
                sb.AppendFormat("&TestOrder={0}", HttpUtility.UrlEncode(this._TestOrderFlag));
            }

            return sb.ToString();
        }
    }
}
