/*
 * Writes the server's current local date and time as text, formatted with Format in the culture
 * named by Culture.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace SYVIREX.UI.WebControls
{
	[ToolboxData("<{0}:Today runat=server></{0}:Today>")]
    [DefaultProperty("Culture")]
	public class Today : System.Web.UI.WebControls.WebControl
	{

		[Localizable(true)]
		[Bindable(true)]
        [Category("Impostazioni data")]
        [DefaultValue("")]
		public string Culture
		{
			get
			{
				String s = (String)ViewState["Culture"];
				return ((s == null) ? String.Empty : s);
			}

			set
			{
				ViewState["Culture"] = value;
			}
		}
        
       [Localizable(true)]
        [Bindable(true)]
        [Category("Impostazioni data")]
        [DefaultValue("D")]
		public string Format
		{
			get
			{
				String s = (String)ViewState["Format"];
				return ((s == null) ? String.Empty : s);
			}

			set
			{
				ViewState["Format"] = value;
			}
		}


		protected override void RenderContents(HtmlTextWriter output)
		{
            string _format = Format;

            // An unset or empty Format falls back to "D", the long date pattern.
            if (_format.Length == 0) _format = "D";
            
			// The culture name is resolved on every render, and a name .NET does not recognise
			// throws. Without a name, the thread's current culture formats the value.
			if (Culture.Length > 0) {
                output.Write(System.DateTime.Now.ToString(_format, new System.Globalization.CultureInfo(Culture).DateTimeFormat));
			}
			else output.Write(System.DateTime.Now.ToString(_format));
		}
		
	}
}
