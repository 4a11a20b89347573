using System;
using System.Net;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace OutlookAddIn.BuyNow
{	
	/// <summary>
	/// Summary description for BuyNowForm.
	/// </summary>
	public partial class BuyNowForm : System.Windows.Forms.Form 
	{
		private enum Formstate
		{
			Initial,
			Buynowprocessing,
			Buynowprocessingcomplete,
			BuyNowError,
			ActivateNow,
			ActivateNowProcessing,
			ActivateNowProcessingComplete,
			ActivateNowError,
			Registrationprocessing,
			Registrationprocessingcomplete,
            SelectLicensing,
			Error
		}
		
		private struct activationReturnCode
		{
			/// <summary>
			/// These are the reply strings CallEllelinActivate extracts from the server body,
			/// compared by exact match.
			/// </summary>
			public const string OK = "OK";
			public const string INVALID = "NO";
			public const string WRONGMACHINE = "UNIQUE";
			public const string DBERROR = "FUBAR";
		}

		private string httpBase = "http://store.example/Activate.ashx";
		/// <summary>
		/// Sent as the prod query value on every activation request.
		/// </summary>
		private string ProductID = "111601-2";

		private Formstate m_eFormState;

		public BuyNowForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			dataStore = new Ellelin.ClientStorage.DataStore();
			dataStore.DataStoreFactory(this);
			this.Closing +=new CancelEventHandler(BuyNowForm_Closing);
			// This matches the designer layout, which has the purchase option checked and Back
			// disabled.
			m_eFormState = Formstate.Initial;
		}

		private void cancel_Click(object sender, System.EventArgs e)
		{
			// the user clicked the cancel button
			// close the form
			// boom! done
			Close();
		}

		private void BuyNowForm_Closing(object sender, CancelEventArgs e)
		{
		}

		private void next_Click(object sender, System.EventArgs e)
		{
			// the user clicked on the next button
			// what happens now depends upon what state
			//		the form is in when the button is clicked
			//

			//		this validator object assures that fields are not empty
			FormValidator.ControlValidator emptyValidate = new FormValidator.ControlValidator(FormValidator.Hastextvalidator); 

			// Processing, error and completion states without a case below leave Next as a no-op.
			switch (m_eFormState)
			{
				case Formstate.Initial:
					// we are starting
					// see if the user wants a trial
					// or if he already has a product key
					if (purchaseProductRadio.Checked)
					{
						// the user wants to buynow
						// set up the form for inputting
						// the necessary buynow information
						purchaseProductKey = true;
						enterProductKey = false;
						SetFormSelectLicensingLevel();
					}
					// The two radio buttons share middlePanel, so at most one of these branches
					// runs.
					if (enterProductKeyRadio.Checked)
					{
						// the user wants to activatenow
						// set up the form for inputting
						// his product key
						purchaseProductKey = false;
						enterProductKey = true;
						SetFormActivateNow();
					}
					break;
                case Formstate.SelectLicensing:
                    // purchaseProductKey is set on the Initial purchase path, which is the only
                    // way into SelectLicensing in the shown code.
                    if (purchaseProductKey == true)
                    {
                        // the user wants to buynow
                        // set up the form for inputting
                        // the necessary buynow information
                        SetFormBuyNowProcessing();
                    }
                    break;
				case Formstate.ActivateNow:
					// the user has entered possible product key
					// go reactivate
					if (FormValidator.Fieldisvalid(errorProvider1, middlePanel.Controls.Find("productKey", false)[0], "Please enter a valid Product Key.", emptyValidate))
					{
						SetFormActivateNowProcessing();
					}
					break;
				case Formstate.ActivateNowError:
					// the user has entered possible product key
					// go reactivate
					if (FormValidator.Fieldisvalid(errorProvider1, middlePanel.Controls.Find("productKey", false)[0], "Please enter a valid Product Key.", emptyValidate))
					{
						SetFormActivateNowProcessing();
					}
					break;
				// once the buynow process is complete,
				// take him to the activatenow window for
				// entering the product registration key
				case Formstate.Buynowprocessingcomplete:
					// the buynow or activatenow process
					// is complete -- take him to the activate window
					purchaseProductKey = false;
					enterProductKey = true;
					SetFormActivateNow();
					break;
				case Formstate.Buynowprocessing:
				case Formstate.BuyNowError:
				case Formstate.ActivateNowProcessing:
				case Formstate.ActivateNowProcessingComplete:
				case Formstate.Registrationprocessing:
				case Formstate.Registrationprocessingcomplete:
					break;
				default:
					break;
			}
		}

		private void back_Click(object sender, System.EventArgs e)
		{
			// the user clicked on the back button
			// what happens now depends upon what state
			//		the form is in when the button is clicked
			//
			switch (m_eFormState)
			{
				case Formstate.SelectLicensing:
					// the buynow task was aborted
					SetFormInitial();
					break;
				case Formstate.Buynowprocessing:
					// the buynow task was aborted
					SetFormSelectLicensingLevel();
					break;
				case Formstate.ActivateNow:
					// the user clicked on the back button
					// it's because he doesn't want to activate
					// he wants to go back to the starting point
					SetFormInitial();
					break;
				case Formstate.ActivateNowError:
					SetFormInitial();
					break;
				// Every state without its own case closes the form.
				default:
					// the user backed all the way out
					// this dialog cannot be dismissed the first time
					// because the user must enter his trial periods
					// simple close the form and he will be returned
					// to the place he was at before
					Close();
					break;
			}
		}

		private void productKey_TextChanged(object sender, System.EventArgs e)
		{
			// if the user clicks in the box
			//		if the length of text is not 0, enable next
			TextBox pk = (TextBox) sender;
			// Next is allowed only while the key box is non-empty. SetFormActivateNow starts it
			// disabled.
			if (pk.Text.Length > 0)
			{
				next.Enabled = true;
			}
			else
			{
				next.Enabled = false;
			}

		}

		private void SetFormInitial()
		{
			// the use is at the starting place of the
			// buynow activatenow process
			HideMiddlePanelControls();
			purchaseProductRadio.Visible = true;
			enterProductKeyRadio.Visible = true;
			back.Enabled = false;
			cancel.Enabled = true;
			next.Enabled = true;
			BackgroundImage = Properties.Resources.activation_options;
			// set its state
			m_eFormState = Formstate.Initial;
			Name = "Activation Options";
		}

        private void SetFormSelectLicensingLevel()
        {
			// the use has selected to buy now
            // ask if they want a full license or
            // premium license and what the costs are for each

            // display each pricing level for all levels that aren't trial

            int locationY = 0;
            // This is true only for the first non-trial level. That level is checked by default
            // and shown without the "(comming soon)" prefix.
            bool licenseSelectionIndex = true;
            HideMiddlePanelControls();
            Name = "Select a License Level";
            BackgroundImage = Properties.Resources.select_license;

            foreach (Ellelin.ClientStorage.LicenseLevelsPrice price in dataStore.AvailableLicenseLevels)
            {
                // add each price as a radio button
                if (!price.IsTrialLicensekey)
                {
                    RadioButton r = new RadioButton();
                    TextBox descriptionBox = new TextBox();

                    r.Text = price.LicenseLevel;
                    r.Name = "LicenseSelection";
                    r.Tag = price;
                    r.AutoSize = true;

                    descriptionBox.AutoSize = true;
                    descriptionBox.Name = "LicenseSelectionDescription";
                    if (licenseSelectionIndex)
                    {
                        descriptionBox.Text = price.Description;
                    }
                    else
                    {
                        descriptionBox.Text = "(comming soon) " + price.Description;
                    }
                    descriptionBox.Multiline = true;
                    descriptionBox.ReadOnly = true;
                    descriptionBox.BorderStyle = BorderStyle.None;
                    descriptionBox.BackColor = Color.White;

                    if (licenseSelectionIndex == true)
                        r.Checked = true; // first license check by default
                    r.Size = new Size(200, 22);
                    r.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
                    r.Location = new Point(170, 105 + (locationY));
                    middlePanel.Controls.Add(r);

                    descriptionBox.Size = new Size(350, 45);
                    descriptionBox.Font = new Font("Microsoft Sans Serif", 10.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
                    descriptionBox.Location = new Point(170, 130 + (locationY));
                    middlePanel.Controls.Add(descriptionBox);
                    // Each level sits 70 px below the previous one, with the radio button at y =
                    // 105 + 70k and the description at 130 + 70k. For example, the third level
                    // lands at 245 and 270.
                    locationY += 70;
                    licenseSelectionIndex = false;
                }
            }
			back.Enabled = true;
			next.Enabled = true;

            m_eFormState = Formstate.SelectLicensing;
        }

		private void SetFormBuyNowProcessing()
		{
			// the use has selected to buy now
			foreach (Control ctrl in middlePanel.Controls)
            {
                // Radio buttons left hidden by an earlier visit to this page carry the same name.
                // The last checked one in panel order sets RequestedLicenseLevel.
                if (ctrl.Name == "LicenseSelection")
                {
                    RadioButton r = (RadioButton) ctrl;
                    if (r.Checked)
                    {
                        Ellelin.ClientStorage.LicenseLevelsPrice lic = (Ellelin.ClientStorage.LicenseLevelsPrice)r.Tag;
                        RequestedLicenseLevel = lic.LicenseLevel;
                    }
                }
            }

			// Payment runs on its own thread. The form shows the launch message right away and
			// does not wait for it.
			System.Threading.ThreadStart Handlepay = new System.Threading.ThreadStart(Handlepayment);
			System.Threading.Thread Paythread = new System.Threading.Thread(Handlepay);
			Paythread.Start();

			// This sets the state to Buynowprocessingcomplete, so the next click on Next opens the
			// product key page.
			SetFormBuyNowProcessingComplete("Launched Internet browser to enable payment.");
		}

		private void SetFormActivateNowProcessing()
		{
			// the user has tried activating now

			// set the possible activation key
			// shut down everything else on the display
			string possibleActivationKey = null;

			// display a progress thing 
			// and some text to match
			HideMiddlePanelControls();

			Name = "Enter a Product Key";
			BackgroundImage = Properties.Resources.enter_key;

			PictureBox orangeCircles = new PictureBox();
			orangeCircles.Anchor = System.Windows.Forms.AnchorStyles.None;
			orangeCircles.Image = Properties.Resources.globeGIFanime;
			orangeCircles.Location = new System.Drawing.Point(170, 60);
			orangeCircles.Name = "webAnimationIcon";
			orangeCircles.Size = new System.Drawing.Size(324, 72);
			orangeCircles.TabIndex = 3;
			orangeCircles.TabStop = false;
			middlePanel.Controls.Add(orangeCircles);

			Label getActivationLabel = new Label();
			getActivationLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
			getActivationLabel.Location = new Point(170, 150);
			getActivationLabel.Font = new Font("Microsoft Sans Serif", 8.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			getActivationLabel.Name = "processingLabel";
			getActivationLabel.AutoSize = true;
			getActivationLabel.Text = "Waiting for product key confirmation...";
			getActivationLabel.Size = new System.Drawing.Size(150, 75);
			getActivationLabel.Visible = true;
			middlePanel.Controls.Add(getActivationLabel);
			CenterLabel(getActivationLabel);

            // we're going to need the activationkey later
            // the next foreach loop is over once we've got it
            foreach (Control ctrl in middlePanel.Controls)
			{
				if (ctrl.Name == "productKey")
				{
					TextBox t = (TextBox) ctrl;
					possibleActivationKey = t.Text;
				}
			}

			// disable the buttons
			// only the cancel button is disabled
			next.Enabled = false;
			back.Enabled = false;
			cancel.Enabled = true;

			// The state has to be set before the activation call, because
			// SetFormBuyNowProcessingFailed branches on ActivateNowProcessing to rebuild the key
			// entry page.
			m_eFormState = Formstate.ActivateNowProcessing;

			// execute the call to the registration
			string regStatus = this.CallEllelinActivate();
			// The empty string returned by CallEllelinActivate, and any code not listed here,
			// falls through to the generic error message.
			if (regStatus == activationReturnCode.OK)
			{
				// it worked
				SetFormBuyNowProcessingComplete("Product activation process complete.");
				// SetFormBuyNowProcessingComplete enables Next. After a successful activation it
				// is turned off again, so the user can only close the form.
				next.Enabled = false;
				back.Enabled = false;
				cancel.Enabled = true;
				dataStore.UserRegistered = true;
                // The key was read before the call, and it is stored only when the server answered
                // OK.
                dataStore.SetRegistrationKey(possibleActivationKey, "Standard");
			}
			else if (regStatus == activationReturnCode.INVALID)
			{
				// it worked but he is using a bad activation key
				SetFormBuyNowProcessingFailed("Product activation failed. No such product key.");
			}
			else if (regStatus == activationReturnCode.WRONGMACHINE)
			{
				// it worked but the activation key is registered to another machine
				SetFormBuyNowProcessingFailed("Product activation failed. Product key not registered for this computer.");
			}
			else
			{
				// some form of error has occurred eith
				//		1 could not get to the webserver
				//		2 untrapped exception
				//	regardless, give him another chance to activate
				SetFormBuyNowProcessingFailed("There has been an activation error. Check your Internet access and try again later.");
			}
		}

		private string CallEllelinActivate()
		{
			// this call generates an
			// http get request and passes the
			// activation key entered by the user
			string possibleActivationKey ="";

			// so create a string from the possibleActivationKey text box
			foreach (Control ctrl in middlePanel.Controls)
			{
				// here we convert to a textbox to extract the text it contains
				if (ctrl.Name == "productKey")
				{
					TextBox t = (TextBox) ctrl;
					possibleActivationKey = t.Text;
				}
			}

			// here we go.... this will hit the web server
			// the big call !!
			HttpWebRequest registrationRequest = (HttpWebRequest) WebRequest.Create(httpBase + "?key=" + possibleActivationKey + "&unique=" + dataStore.UniqueMachineID + "&prod=" + ProductID);

			registrationRequest.Method = "GET";
			registrationRequest.ContentType = "text/xml";
			HttpWebResponse registrationResponse = null;
			try
			{
				registrationResponse = (HttpWebResponse) registrationRequest.GetResponse();
			}
			catch (System.InvalidOperationException)
			{
				return "";
			}
			catch (System.NotSupportedException)
			{
				return "";
			}
			if (registrationResponse == null)
			{
				return "";
			}
			// A non-OK status is reported as "", which the caller treats as a generic activation
			// error.
			if (registrationResponse.StatusCode != System.Net.HttpStatusCode.OK)
			{
				// something broke on the web server
				// let the user know and dismiss
				return "";
			}
			// we did it -- the registration request was accepted
			// now read the registration response
			// and extract the server response
			System.IO.Stream responseBody = registrationResponse.GetResponseStream();
			// this variable holds what we read from the Response steam
			string readStream = null;
			// this variable holds how much we have read        
			int bytesRead = 0;
			// this is the holding bin where we store what we've read
			// until it becomes a string below
			byte[] data = new byte[100];
			// this stream contains the soap result string
			// from the get action and parsing of the xml body
			System.Text.StringBuilder xmlResponse = new System.Text.StringBuilder();

			//		while there is stuff left to read, read it
			//		and fill in xmlResponse with what it read
			do
			{
				// read the xml write it to a string
				bytesRead = responseBody.Read(data, 0, data.Length);
				// only do this if bytesRead tells us we have stuff in the data area
				if (bytesRead != 0)
				{
					// readbuffer will get the soap message in the request stream
					readStream = System.Text.Encoding.ASCII.GetString(data, 0, bytesRead); 
					// I append what we've read to the string builder object
					// so what we've read is not lost, the string builder 
					//		is an accumalator 
					xmlResponse.Append(readStream);
				}
			}
				// keep reading until we've read nothing
			while (bytesRead > 0);
			// the string builder can be converted to a string
			// where we then break it apart so that 
			string xmlString = xmlResponse.ToString();
			// Drops the first 11 characters of the body and keeps everything up to the next '<'.
			// For example, 11 characters of prefix followed by "OK</r>" gives "OK". A body shorter
			// than 11 characters makes Remove throw ArgumentOutOfRangeException. A remainder with
			// no '<' makes IndexOfAny return -1, and then Substring throws.
			string registrationReturn = xmlString.Remove(0, 11);  

			char[] trimString = new char[1];
			trimString[0] = '<';
			return registrationReturn.Substring(0,registrationReturn.IndexOfAny(trimString));
		} // end of callregistration server

		private void SetFormActivateNow()
		{
			HideMiddlePanelControls();
			Name = "Enter a Product Key";
			BackgroundImage = Properties.Resources.enter_key;

			Label productKeyLabel = new Label();
			productKeyLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
			productKeyLabel.Location = new Point(170, 105);
			productKeyLabel.Font = new Font("Microsoft Sans Serif", 8.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			productKeyLabel.Name = "processingLabel";
			productKeyLabel.AutoSize = true;
			productKeyLabel.Text = "Please enter your product key below:";
			productKeyLabel.Size = new System.Drawing.Size(150, 20);
			productKeyLabel.Visible = true;
			middlePanel.Controls.Add(productKeyLabel);

			// if the textbox already exists, remove it, create a new one
			if (middlePanel.Controls.IndexOfKey("productKey") >= 0) 
			{
				// Keeping a single "productKey" box means Find("productKey", false)[0] and the
				// name scans always see the current one. The box must exist before the ActivateNow
				// and ActivateNowError states use Find(...)[0].
				middlePanel.Controls.RemoveByKey("productKey"); 
			}
			TextBox productKeyTxtBox = new TextBox();
			productKeyTxtBox.Anchor = System.Windows.Forms.AnchorStyles.None;
			productKeyTxtBox.Location = new Point(170, 130);
			productKeyTxtBox.Name = "productKey";
			productKeyTxtBox.Size = new System.Drawing.Size(240, 45);
			productKeyTxtBox.Visible = true;
			productKeyTxtBox.MaxLength = 50;
			middlePanel.Controls.Add(productKeyTxtBox);
			productKeyTxtBox.TextChanged +=new EventHandler(productKey_TextChanged);

			// enable only the next and cancel buttons
			back.Enabled = true;
			cancel.Enabled = true;
			next.Enabled = false;

			m_eFormState = Formstate.ActivateNow;
		}

		private void SetFormBuyNowProcessingFailed(string failureMessage)
		{
			HideMiddlePanelControls();
			// These are two sequential ifs. The first one changes the state to BuyNowError, so at
			// most one of them runs.
			if (m_eFormState == Formstate.Buynowprocessing)
			{
			TextBox failReason = new TextBox();
			failReason.Anchor = System.Windows.Forms.AnchorStyles.None;
			failReason.Location = new Point(170, 105);
			failReason.Font = new Font("Microsoft Sans Serif", 8.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			failReason.Name = "failureLabel";
			failReason.ReadOnly = true;
			failReason.Multiline = true;
			failReason.BackColor = Color.White;
			failReason.BorderStyle = BorderStyle.None;
			failReason.AutoSize = true;
			failReason.TabStop = false;
			failReason.Text = "There was a problem with your product purchase.";
			grfx = this.CreateGraphics();		
			// The text is measured at a fixed width of 300 to get its wrapped height. The box is
			// then given 50 px more than that height.
			SizeF sz = grfx.MeasureString(failReason.Text, failReason.Font, 300);
			failReason.Size = new System.Drawing.Size(300, (int) sz.Height + 50);
			failReason.Visible = true;
			middlePanel.Controls.Add(failReason);
			
			cancel.Text = "Close";
			back.Enabled = false;
			cancel.Focus();

			m_eFormState = Formstate.BuyNowError;

			}

			// This branch is reached from SetFormActivateNowProcessing. SetFormActivateNow
			// recreates the productKey box, so the typed key is cleared and the error is attached
			// to the new box.
			if (m_eFormState == Formstate.ActivateNowProcessing)
			{
				SetFormActivateNow();
				errorProvider1.SetError(middlePanel.Controls.Find("productKey", false)[0], failureMessage);
				back.Enabled = true;

				// This must come after SetFormActivateNow, which sets the state to ActivateNow.
				// Setting it here overwrites that with ActivateNowError.
				m_eFormState = Formstate.ActivateNowError;
			}

			// This is applied after either branch and replaces the enter_key background that
			// SetFormActivateNow sets.
			BackgroundImage = Properties.Resources.activation_unsuccessful;
			Name = "Activation Unsuccesful";
			next.Enabled = false;
			cancel.Enabled = true;
		}
		private void SetFormBuyNowProcessingComplete(string message)
		{
			HideMiddlePanelControls();
			Name = "Activation Complete";
			BackgroundImage = Properties.Resources.activation_complete;

			Label successLabel = new Label();
			successLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
			successLabel.Location = new Point(170, 105);
			successLabel.Name = "completionLabel";
			successLabel.AutoSize = true;
			successLabel.Text = message;
			successLabel.Font = new Font("Microsoft Sans Serif", 8.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
			successLabel.Size = new System.Drawing.Size(150, 100);
			successLabel.Visible = true;
			middlePanel.Controls.Add(successLabel);
			CenterLabel(successLabel);

			// only the cancel and close buttons are enabled
			cancel.Enabled = true;
			cancel.Text = "Close";
			back.Enabled = false;
			next.Enabled = true;
			m_eFormState = Formstate.Buynowprocessingcomplete;
		}

		private void CenterLabel(Label label)
		{
			Graphics labelGraphics = this.CreateGraphics();		
			SizeF sz = labelGraphics.MeasureString(label.Text, label.Font);
			// Centers the label horizontally and keeps its Y. Label.Parent must already be set,
			// which is why callers add the label to the panel first. For example, a panel 569 wide
			// and text 200 wide gives x = 184 (integer division).
			label.Location = new Point((label.Parent.Width - (Convert.ToInt32(sz.Width))) / 2, label.Location.Y);
		}

		/// <summary>
		/// Controls are only hidden, never removed. Earlier pages stay in middlePanel with their
		/// names, and the name scans elsewhere visit them too.
		/// </summary>
		private void HideMiddlePanelControls()
		{
			// hides all the controls in the middlepanel
			//     use prior to showing any of
			//     the middle panel controls
			foreach (Control ctrl in middlePanel.Controls)
			{
				ctrl.Visible = false;
			}
		}

		string RequestedLicenseLevel;
		Ellelin.ClientStorage.DataStore dataStore;
		System.Drawing.Graphics grfx;
        private bool purchaseProductKey;
        private bool enterProductKey;

		public void Handlepayment()
		{
			Ellelin.SwReg.SwReg oSwReg = new Ellelin.SwReg.SwReg(this);
			oSwReg.Handlepayment();
		}

		private void topPanel_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
