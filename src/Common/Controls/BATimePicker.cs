/*
 * A spin-button time picker whose custom format is the user's short time pattern, read by
 * reflection from the non-public static CultureInfo.UserDefaultCulture. If that lookup fails in
 * any way, the invariant short time pattern is used instead, and assignments to CustomFormat are
 * ignored, so the format set in the constructor stays.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;

namespace DalnoVan.Common.Controls
{
	public class BATimePicker : DateTimePicker
	{
		public BATimePicker()
			: base()
		{
			string regionalFormat = string.Empty;
			try
			{
				Type cultureType = typeof(CultureInfo);
				PropertyInfo getUserDefaultCulture = cultureType.GetProperty("UserDefaultCulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetProperty);
				CultureInfo user = getUserDefaultCulture.GetValue(null, new object[] { }) as CultureInfo;
				regionalFormat = user.DateTimeFormat.ShortTimePattern;
			}
			catch (Exception)
			{
				regionalFormat = CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
			}
			
			this.Format = DateTimePickerFormat.Custom;
			
			this.ShowUpDown = true;
			base.CustomFormat = regionalFormat;
		}

		public new string CustomFormat
		{
			get { return base.CustomFormat; }
			set { }
		}
	}
}
