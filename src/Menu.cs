/*
 * Renders a menu either through the standard ASP.NET menu or, when Accessible is on, as a flat
 * HTML list of links built from the same Items tree. In list mode a recursive walk writes one li
 * per item. Each item's depth is checked against LevelNumberSelection, ExcludeFilter drops items
 * by their text, and SelectedMenuItem compares the request path with the item URL to choose
 * between the plain and the selected CSS class. All settings live in ViewState, so they survive
 * postbacks.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;


namespace SYVIREX.UI.WebControls
{
	[ToolboxData("<{0}:Menu runat=server></{0}:Menu>")]
    [DefaultProperty("Text")]
	public class Menu : System.Web.UI.WebControls.Menu
	{

		#region Properties
        
        [Localizable(true)]
        [Bindable(true)]
        [Category("Accessibilità")]
        [DefaultValue(true)]
        public bool Accessible
        {
            get
            {
                object oAccessible = this.ViewState["Accessible"];
                // Defaults to true here; the stored bool is turned into text and parsed back.
                return (oAccessible == null) ? true : Convert.ToBoolean(oAccessible.ToString());
            }

            set
            {
                this.ViewState["Accessible"] = value;
            }
        }

        /// <summary>
        /// When Accessible is on, the ul and li markup is written here directly instead of through
        /// the base menu's rendering; otherwise the base control renders as usual.
        /// </summary>
        public override void RenderControl(HtmlTextWriter output)
        {

            if (Accessible)
            {
                try
                {
                    output.Write("<ul id=\"" + ClientID + "\" class=\"" + CssClassMenu  + "\">");
                    foreach (System.Web.UI.WebControls.MenuItem item in Items)
                    {
                        // Each top-level item starts its own recursive walk, and nested items come
                        // out as further sibling li elements, not as nested lists.
                        RenderSubItems(item, output);
                    }
                    output.Write("</ul>");
                }

                catch (Exception)
                {
                    throw;
                }
            }

            else base.RenderControl(output);
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Navigation")]
        [DefaultValue("")]
        public string ExcludeFilter
        {
            get
            {
                string s = (string)ViewState["ExcludeFilter"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["ExcludeFilter"] = value;
            }
        }


        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("menuItem")]
        public string CssClassMenu
        {
            get
            {
                string s = (string)ViewState["CssClassMenu"];
                return ((s == null) ? "PRIVEREN-CssClassMenu" : s );
            }

            set
            {
                ViewState["CssClassMenu"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("menuItem")]
        public string CssClassItem
        {
            get
            {
                string s = (string)ViewState["CssClassItem"];
                return ((s == null) ? "PRIVEREN-CssClassMenuItem" : s);
            }

            set
            {
                ViewState["CssClassItem"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("selectedMenuItem")]
        public string CssClassSelectedItem
        {
            get
            {
                string s = (string)ViewState["CssClassSelectedItem"];
                return ((s == null) ? "PRIVEREN-CssClassMenuSelectedItem" : s);
            }

            set
            {
                ViewState["CssClassSelectedItem"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Navigation")]
        [DefaultValue("")]
        public int LevelNumberSelection
        {
            get
            {
                int iOut = 2; //default level annidamento
                try
                {
                    // An unset entry converts to 0, and a value that cannot convert throws; both
                    // end as 2. Because 0 is also mapped to 2, the level can never be 0, while
                    // negative values pass through.
                    iOut = Convert.ToInt32(ViewState["LevelNumberSelection"]);


                }
                catch
                {
                    iOut = 2; 
                }
                if (iOut == 0) iOut = 2;
                return iOut;
            }

            set
            {
                ViewState["LevelNumberSelection"] = value;
            }
        }

		#endregion	
		
		#region Private
        
        
		private void RenderSubItems(System.Web.UI.WebControls.MenuItem menu, HtmlTextWriter output){
			
			
			
			bool bSelectMenu = SelectedMenuItem(System.Web.HttpContext.Current.Request.Url.AbsolutePath, menu.NavigateUrl  );
			// An item and all its descendants are skipped when any pipe-separated entry sorts at
			// or after the item text in the current culture's order, ignoring case. Example: with
			// filter "M", "Home" is skipped and "Search" kept. An empty filter splits into one
			// empty entry, which skips only items with empty text.
			String[] sFilter = ExcludeFilter.Split('|');
			bool bFound = false;
			foreach (string  sVal in sFilter)
			{
				//se Regitro prima del filtro compreso
				if (sVal.ToLower().CompareTo(menu.Text.ToLower()) >=0 ) bFound = true;
			}
			
			if (!bFound)
			{
				// Depth is 0 for root items, so the default of 2 renders two levels. Children are
				// visited only when their parent passed, and a negative level renders nothing.
				if (menu.Depth < LevelNumberSelection)
				{
					output.Write("<li class=\"" + ((bSelectMenu) ? CssClassSelectedItem : CssClassItem ) +  "\">" );
					output.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(menu.NavigateUrl) + "\">" + HttpUtility.HtmlEncode(menu.Text) + "</a>");
					output.Write("</li>\n");

			    	foreach (System.Web.UI.WebControls.MenuItem node in menu.ChildItems)
			    		RenderSubItems(node, output);
				}
			}

			
		}

        
        /// <summary>
        /// Same segment comparison as SiteMapMenu.SelectedMenuItem. Segments past the end of
        /// menuUrl are skipped; an empty menuUrl is never selected.
        /// </summary>
        public bool SelectedMenuItem(string currentUrl, string menuUrl)
        {
            string[] aCu = currentUrl.ToLower().Split('/');
            string[] aMu = menuUrl.ToLower().Split('/');
            // With a negative LevelNumberSelection the loop never runs, so any non-empty menuUrl
            // counts as selected.
            bool bOut = menuUrl.Length > 0;
            int i;

            //corrente(Subsite) parto da index 1 del Array corrente per evitare la root!
            for (i = 1; i < LevelNumberSelection + 1; i++ )
            {

                if (i < aMu.Length)
                {
                    if (i >= aCu.Length || aCu[i].ToLower() != aMu[i].ToLower())
                    {
                        bOut = false;
                        break;
                    }
                }

            }
            return bOut;
        }
 
		#endregion		
	}
}
