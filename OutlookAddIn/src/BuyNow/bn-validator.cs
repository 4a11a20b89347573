/*
 * Static helpers for checking WinForms input: Fieldisvalid runs a ControlValidator against a
 * control and shows or clears the message on an ErrorProvider, and Validationresult holds a fixed
 * valid flag with its message.
 */
using System;
using System.Windows.Forms;

namespace OutlookAddIn.BuyNow
{
	#region FormValidator

	/// <summary>
	/// This class contains functions to help validate the data that's entered in a form.
	/// </summary>
	public sealed class FormValidator
	{
		public delegate bool ControlValidator(Control control);

		private FormValidator()
		{
		}

		/// <summary>
		/// Returns the validator's verdict; on success the empty message clears any error set
		/// earlier for the same control.
		/// </summary>
		public static bool Fieldisvalid(ErrorProvider errnotifier, Control control, string errmessage, ControlValidator validator)
		{
			bool flag = false;
			if (!validator(control))
			{
				errnotifier.SetError(control, errmessage);
				flag = false;
			}
			else
			{
				errnotifier.SetError(control, "");
				flag = true;
			}

			return flag;
		}

		public static bool Hastextvalidator(Control control)
		{
			return control.Text.Trim().Length > 0;
		}

		public static bool Isnumericvalidator()
		{
			return true;
		}

		public static bool Isemailvalidator(Control control)
		{
			if (control.Text.Length <= 0) 
			{
				return false;
			}
			// Only the presence of an @ anywhere in the text is checked, so "a@" passes and "ab"
			// fails.
			return control.Text.IndexOf("@", 0, control.Text.Length) >= 0;
		}
	}

	#endregion FormValidator

	public class Validationresult
	{
		private bool _isvalid;
		private string _errormessage;

		public Validationresult(bool isvalid, string errormessage)
		{
			_isvalid = isvalid;
			_errormessage = errormessage;

		}

		public string Errormessage
		{
			get { return _errormessage; }
		}

		public bool Isvalid
		{
			get { return _isvalid; }
		}

	}
}
