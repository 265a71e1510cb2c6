/*
 * Renders a two-level navigation bar from the menu's Items. When Accessible is on, it writes a div
 * holding a ul with one li per top-level item, plus a nested ul for items with children; otherwise
 * the standard ASP.NET menu renders. DrawSubNode fills a StringBuilder with the nested list and
 * reports whether any child matches the current request. RenderControl uses that answer to pick
 * the top-level class before writing the buffered markup. SelectedMenuItem decides a match by
 * comparing leading path segments up to LevelNumberSelection, and all settings are kept in
 * ViewState.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Text;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;


namespace SYVIREX.UI.WebControls
{
	[ToolboxData("<{0}:SiteMapMenu runat=server></{0}:SiteMapMenu>")]
    [DefaultProperty("Text")]
	public class SiteMapMenu : System.Web.UI.WebControls.Menu
	{
        [Localizable(true)]
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string SiteMapProvider
        {
            get
            {
                string s = (string)ViewState["SiteMapProvider"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["SiteMapProvider"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("")]
        public string CssClassNode
        {
            get
            {
                string s = (string)ViewState["CssClassNode"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassNode"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("")]
        public string CssClassTopLevel
        {
            get
            {
                string s = (string)ViewState["CssClassTopLevel"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassTopLevel"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("")]
        public string CssClassSubLevel
        {
            get
            {
                string s = (string)ViewState["CssClassSubLevel"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassSubLevel"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("")]
        public string CssClassTopLevelSelected
        {
            get
            {
                string s = (string)ViewState["CssClassTopLevelSelected"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassTopLevelSelected"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("")]
        public string CssClassSubLevelSelected
        {
            get
            {
                string s = (string)ViewState["CssClassSubLevelSelected"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassSubLevelSelected"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("")]
        public string CssClassNavigation
        {
            get
            {
                string s = (string)ViewState["CssClassNavigation"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassNavigation"] = value;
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
                    // An unset entry reads as 0, and a value that cannot convert throws; both
                    // become 2, so 0 cannot be stored. A negative level passes through, and
                    // SelectedMenuItem then compares no segments at all.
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

		[Localizable(true)]
        [Bindable(true)]
        [Category("Configurazione")]
        [DefaultValue("")]
		public string SubSiteListToShow
        {
            get
            {
                string s = (string)ViewState["SubSiteListToShow"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["SubSiteListToShow"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Configurazione")]
        [DefaultValue("")]
        public string SubSiteListToHide
        {
            get
            {
                string s = (string)ViewState["SubSiteListToHide"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["SubSiteListToHide"] = value;
            }
        }

           [Localizable(true)]
        [Bindable(true)]
        [Category("Configurazione")]
        [DefaultValue(false)]
        public bool TopLevelMenu
        {
            get
            {
                return (ViewState["TopLevelMenu"] == null) ? false : (bool)ViewState["TopLevelMenu"];
            }

            set
            {
                ViewState["TopLevelMenu"] = value;
            }
        }


        [Localizable(true)]
        [Bindable(true)]
        [Category("Accessibilità")]
        [DefaultValue(false)]
        public bool Accessible
        {
            get
            {
                // Unset means false, so this menu renders through the base control unless the list
                // output is switched on. A stored value is unboxed directly and has to be a bool.
                return (ViewState["Accessible"] == null) ? false : (bool)ViewState["Accessible"];
            }

            set
            {
                ViewState["Accessible"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Configurazione")]
        [DefaultValue("")]
        public string MenuTitleListToHide
        {
            get
            {
                string s = (string)ViewState["MenuTitleListToHide"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["MenuTitleListToHide"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Configurazione")]
        [DefaultValue(false)]
        public bool TopLevelShowOnlyPageLink
        {
            get
            {
                return (ViewState["TopLevelShowOnlyPageLink"] == null) ? false : (bool)ViewState["TopLevelShowOnlyPageLink"];
            }

            set
            {
                ViewState["TopLevelShowOnlyPageLink"] = value;
            }
        }



        public override void RenderControl(HtmlTextWriter output)
        {
            if (Accessible)
            {
                
                SPSite site = SPControl.GetContextSite(this.Context);
                SPWeb currentWeb = site.OpenWeb();

                currentWeb.Dispose();
                bool bIfSelect = false;
                StringBuilder sb = new StringBuilder();
                
                // Each class property adds a class attribute only when it is non-empty; otherwise
                // the element is written bare.
                output.Write("<div" + ((CssClassNavigation.Length > 0) ? " class=\"" + CssClassNavigation + "\"" : string.Empty) + ">");
                output.Write("<ul>");
                foreach (System.Web.UI.WebControls.MenuItem item in Items)
                {
                    // Reset per item so that a selected item does not mark the next one.
                    bIfSelect = false;
                    // An item with children is judged only by its children, never by its own URL.
                    // Its child markup goes to a fresh buffer first, because the children's
                    // selection decides this li's class, and that class has to be written before
                    // the children. A leaf is judged by its own URL, and a leaf without a URL is
                    // never selected.
                    if (item.ChildItems.Count > 0)
                    {
                        sb = new StringBuilder();
                        bIfSelect = DrawSubNode(item, sb);
                    }
                    else
                    {
                        if (item.NavigateUrl.Length > 0)
                        {
                            string link = item.NavigateUrl.ToLower();
                            bIfSelect = SelectedMenuItem(System.Web.HttpContext.Current.Request.Url.AbsolutePath, link);

                        }
                    }

                    // A selected item gets CssClassTopLevelSelected when that is set, and
                    // otherwise no class and bold text below. An unselected item gets
                    // CssClassTopLevel when that is set.
                    output.Write("<li" + ((bIfSelect) ? ((CssClassTopLevelSelected.Length > 0) ? " class=\"" + CssClassTopLevelSelected + "\"" : string.Empty) : ((CssClassTopLevel.Length > 0) ? " class=\"" + CssClassTopLevel + "\"" : string.Empty)) + ">");

                    if (item.NavigateUrl.Length > 0)
                    {
                        output.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(item.NavigateUrl) + "\">");
                        // Here the strong element sits inside the link, whereas DrawSubNode puts
                        // it around the link.
                        if (bIfSelect && CssClassTopLevelSelected.Length == 0)
                        {
                            output.Write("<strong>" + HttpUtility.HtmlEncode(item.Text)  + "</strong>");
                        }
                        else { output.Write(HttpUtility.HtmlEncode(item.Text)); }
                        output.Write("</a>");
                    }
                    else
                    {
                        if (bIfSelect == true && CssClassTopLevelSelected.Length == 0)
                        {
                            output.Write("<strong>" + HttpUtility.HtmlEncode(item.Text) + "</strong>");
                        }
                        else { output.Write(HttpUtility.HtmlEncode(item.Text)); 
                            }
                        }
                        
                    // The buffer is written only for items with children, whose buffer was just
                    // rebuilt, so text left over from an earlier item is never emitted.
                    if (item.ChildItems.Count > 0)
                    {
                        output.Write(sb.ToString());
                    }
                    output.Write("</li>");
                }
                output.Write("</ul></div>");

            }
            else
            {
                base.RenderControl(output);
            }
        }

        /// <summary>
        /// Takes a URL already split on '/', whose index 0 is the empty text before the leading
        /// slash. Any first segment other than "pages" (any case) counts as a subsite:
        /// "/Pages/a.aspx" gives false, "/hr/Pages/a.aspx" gives true. An array with fewer than two
        /// entries throws IndexOutOfRangeException.
        /// </summary>
        private bool IsSubSite(string[] url)
        {
            string group = url[1];
            if (group.ToLower() != "pages")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the first segment equals an entry of the comma-separated
        /// SubSiteListToHide, ignoring case. Entries are not trimmed, so "hr, it" hides "hr" but
        /// not "it".
        /// </summary>
        private bool ShowSubSite(string[] url)
        {
            string group = url[1];
            string[] sList = SubSiteListToHide.Split(',');
            foreach (string item in sList)
            {
                if (item.ToLower() == group.ToLower())
                { return false; }
            }
            return true;
        }
        /// <summary>
        /// Same exact, case-insensitive match against MenuTitleListToHide. An empty list still
        /// splits into one empty entry, which hides only an empty title.
        /// </summary>
        private bool ShowMenuItem(string linkTitle)
        {
            string[] sList = MenuTitleListToHide.Split(',');
            foreach (string item in sList)
            {
                if (item.ToLower() == linkTitle.ToLower())
                { return false; }
            }
            return true;
        }
		
		/// <summary>
		/// Appends a ul with one li per direct child to _sb and returns true when at least one
		/// child matches the request path; deeper descendants are not rendered. Every child is
		/// checked, so several can come out selected. The child URL is lowercased first, so both
		/// the title attribute and the href carry the lowercase form. A child without a URL gets an
		/// empty href and is never selected.
		/// </summary>
		private bool DrawSubNode(System.Web.UI.WebControls.MenuItem item, StringBuilder _sb)
		{
            string sLink = "";
            bool _bsubSel = false;

            
            try
            {
                _sb.Append("<ul>");
                foreach (System.Web.UI.WebControls.MenuItem subitem in item.ChildItems)
                {
                    sLink = subitem.NavigateUrl.ToLower();
                    bool _bnodeSel = SelectedMenuItem(System.Web.HttpContext.Current.Request.Url.AbsolutePath, sLink);
                    if (_bnodeSel) _bsubSel = true;
                    // A selected child gets CssClassSubLevelSelected when that is set, and
                    // otherwise the bold wrapper below. An unselected child gets CssClassSubLevel
                    // when that is set.
                    _sb.Append("<li title=\"" + HttpUtility.HtmlAttributeEncode(sLink) + "\"" + ((_bnodeSel) ? (CssClassSubLevelSelected.Length > 0) ? " class=\"" + CssClassSubLevelSelected + "\"" : string.Empty : (CssClassSubLevel.Length > 0) ? " class=\"" + CssClassSubLevel + "\"" : string.Empty) + ">");
                    if (_bnodeSel && CssClassSubLevelSelected.Length == 0)
                    {
                        _sb.Append("<strong><a href=\"" + HttpUtility.HtmlAttributeEncode(sLink) + "\">" + HttpUtility.HtmlEncode(subitem.Text) + "</a></strong>");
                    }
                    else
                    {
                        _sb.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(sLink) + "\">" + HttpUtility.HtmlEncode(subitem.Text) + "</a>");
                    }
                    _sb.Append("</li>");
                }
                _sb.Append("</ul>");
                
            }
            catch (Exception)
            {
                throw;
            }
            return _bsubSel;

		}

        /// <summary>
        /// Compares path segments 1 through LevelNumberSelection of both URLs, ignoring case.
        /// Segment 0 is the empty string before the leading slash. Example with level 2:
        /// "/sites/hr/Pages/a.aspx" and "/sites/hr/default.aspx" agree on "sites" and "hr", so the
        /// item counts as selected. An empty menuUrl is never selected.
        /// </summary>
        public bool SelectedMenuItem(string currentUrl, string menuUrl)
        {
            string[] aCu = currentUrl.ToLower().Split('/');
            string[] aMu = menuUrl.ToLower().Split('/');
            // With a negative LevelNumberSelection the loop does not run, so this initial value is
            // returned: true for any non-empty menuUrl.
            bool bOut = menuUrl.Length > 0;
            int i = 0;

            //corrente(Subsite) parto da index 1 del Array corrente per evitare la root!
            for (i = 1; i < LevelNumberSelection + 1; i++ )
            {

                // Segments past the end of the menu URL are not compared, so a shorter menu URL
                // such as "/sites" matches every page below it. A segment that currentUrl lacks
                // does not agree.
                if (i < aMu.Length)
                {
                if (i >= aCu.Length || aCu[i].ToLower()  != aMu[i].ToLower()   )
                {
                    bOut = false;
                    break;    
                }
                }

            }
            return bOut;
        }
 
	}
}
