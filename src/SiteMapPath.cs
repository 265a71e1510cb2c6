/*
 * Builds a breadcrumb trail as HTML text. It resolves the current node of the named site map
 * provider, walks parent links up to the root, and prepends one span per kept node, with Separator
 * between them. The root link leads the trail. When ShowPageTitle is on, the title of the
 * SharePoint list item at the request URL is appended. An exception during rendering is written to
 * the page as its message instead of a trail.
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
	[ToolboxData("<{0}:SiteMapPath runat=server></{0}:SiteMapPath>")]
    [DefaultProperty("Text")]
	public class SiteMapPath : WebControl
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
        [Category("Appearance")]
        [DefaultValue("&gt;")]
        public string Separator
        {
            get
            {
                string s = (string)ViewState["Separator"];
                return ( (s == null) ? "&gt;" : s );
            }

            set
            {
                ViewState["Separator"] = value;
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
        public string CssClassCurrentNode
        {
            get
            {
                string s = (string)ViewState["CssClassCurrentNode"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassCurrentNode"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Style")]
        [DefaultValue("")]
        public string CssClassRootNode
        {
            get
            {
                string s = (string)ViewState["CssClassRootNode"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["CssClassRootNode"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(true)]
        [Category("Navigation")]
        [DefaultValue("")]
        public bool ShowPageTitle
        {
            get
            {
                // On unless a false value has been stored.
                if (ViewState["ShowPageTitle"] == null) return true;
                return Convert.ToBoolean(ViewState["ShowPageTitle"]);
            }

            set
            {
                ViewState["ShowPageTitle"] = value;
            }
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		
		/// <summary>
		/// Only the contents are overridden, so the trail is written inside the control's own outer
		/// tag.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter output)
		{
            try
			{
                string sFullLink = string.Empty;
                string sTitle = string.Empty;
                string sDocTitle= string.Empty;
                // A standard SiteMapPath is created only to resolve a provider by name; an empty
                // name gives the default provider.
                System.Web.UI.WebControls.SiteMapPath currentSiteMapPath = new System.Web.UI.WebControls.SiteMapPath();
                
                currentSiteMapPath.SiteMapProvider = SiteMapProvider;
                
                // A page outside the site map has no current node; its trail starts at the root.
                SiteMapNode  currentNode = currentSiteMapPath.Provider.CurrentNode ?? currentSiteMapPath.Provider.RootNode;

                SPSite site = SPControl.GetContextSite(this.Context);
                // The web is opened just long enough to look up the object at the full request
                // URL.
                using (SPWeb currentWeb = site.OpenWeb())
                {
                    object o = currentWeb.GetObject(this.Page.Request.Url.ToString());
                    if (o != null)
                    {
                        // The exact runtime type name is compared, so only a list item contributes
                        // a title, HTML-encoded; any other returned object adds none.
                        if (o.GetType().ToString() == "Microsoft.SharePoint.SPListItem")
                        {
                            SPListItem itm = (SPListItem)o;
                            sDocTitle = HttpUtility.HtmlEncode(itm.Title);
                        }
                    }
                }
                
                int iLevel = 0; 
                
                sTitle = string.Empty;
				sFullLink = string.Empty;
               


                // The loop stops at the root, whose ParentNode is null, so the root is never added
                // here. Afterwards currentNode is the root, and iLevel counts every node walked,
                // kept or skipped.
                while (currentNode.ParentNode != null)
				{

                    sTitle = HttpUtility.HtmlEncode(currentNode.Title);
                    // Nodes without a URL, and nodes whose title contains "Pages"
                    // (case-sensitive), are left out of the trail but still counted in iLevel.
                    bool bLink = true;
                    
                    if (currentNode.Url.Length == 0)
                    {
                    bLink = false;
                        
                    }


                    if (bLink)
                    {

                     if (currentNode.Title.IndexOf("Pages") < 0)
                    {
                         // A node whose URL holds AllItems.aspx becomes a link to "../" plus its
                         // title plus ".aspx" only when a deeper crumb already exists. As the
                         // first crumb, it stays plain encoded text without a span.
                         if (currentNode.Url.IndexOf("AllItems.aspx") >= 0)
                         {
                             if (sFullLink.Length > 0)
                             {
                                 sTitle = "<span" + ((CssClassNode.Length > 0) ? " class=\"" + CssClassNode + "\"" : string.Empty) + "><a href=\"../" + HttpUtility.HtmlAttributeEncode(currentNode.Title) + ".aspx\">" + sTitle + "</a></span>";
                             }
                         }
                         else
                         {
                             if (currentNode.Url.Length > 0)
                             {
                                 sTitle = "<span" + ((CssClassNode.Length > 0) ? " class=\"" + CssClassNode + "\"" : string.Empty) + "><a href=\"" + HttpUtility.HtmlAttributeEncode(currentNode.Url) + "\">" + sTitle + "</a></span>";
                             }
                             else
                             {
                                 sTitle = "<span" + ((CssClassCurrentNode.Length > 0) ? " class=\"" + CssClassCurrentNode + "\"" : string.Empty) + ">"  + sTitle   + "</span>";
                             }

                         }



                        if (sFullLink.Length == 0)
                        {
                            sFullLink = sTitle;
                        }
                        else
                        {
                            // Walking upward, each kept crumb is prepended, so the trail reads
                            // root-first. Example: Doc under a node titled Pages under HR under
                            // the root gives "Doc", then Pages is skipped, then "HR > Doc".
                            // Separator is written as raw HTML, so its default entity shows as
                            // ">".
                            sFullLink = sTitle + "<span> " + Separator + " </span>" + sFullLink;
                        }



                    }
                    }

                    currentNode = currentNode.ParentNode;
                    iLevel++;
				} // end while

                // With ShowPageTitle on, the root link is followed by the trail when one was
                // built, then by the item title when one was found; with it off, the item title is
                // dropped. Continuing the example with an item titled Report: "Root > HR > Doc >
                // Report".
                if (ShowPageTitle)
                {
                    if (iLevel > 0)
                    {
                        if (sFullLink.Length > 0)
                        {
                            sFullLink = "<span" + ((CssClassRootNode.Length > 0) ? " class=\"" + CssClassRootNode + "\"" : string.Empty) + "><a href=\"" + HttpUtility.HtmlAttributeEncode(currentNode.RootNode.Url) + "\">" + HttpUtility.HtmlEncode(currentNode.RootNode.Title) + "</a></span> " + Separator + " " + sFullLink + ((sDocTitle.Length > 0) ? " " + Separator + " " + sDocTitle : string.Empty);
                        }
                        else
                        {
                            sFullLink = "<span" + ((CssClassRootNode.Length > 0) ? " class=\"" + CssClassRootNode + "\"" : string.Empty) + "><a href=\"" + HttpUtility.HtmlAttributeEncode(currentNode.RootNode.Url) + "\">" + HttpUtility.HtmlEncode(currentNode.RootNode.Title) + "</a></span>" + ((sDocTitle.Length > 0) ? " " + Separator + " " + sDocTitle : string.Empty);
                        }
                    }
                    else
                    {
                        sFullLink = "<span" + ((CssClassRootNode.Length > 0) ? " class=\"" + CssClassRootNode + "\"" : string.Empty) + "><a href=\"" + HttpUtility.HtmlAttributeEncode(currentNode.RootNode.Url) + "\">" + HttpUtility.HtmlEncode(currentNode.RootNode.Title) + "</a></span>" + ((sDocTitle.Length > 0) ? " " + Separator + " " + sDocTitle : string.Empty);  
                    
                    }
                }
                else
                {
                    sFullLink = "<span" + ((CssClassRootNode.Length > 0) ? " class=\"" + CssClassRootNode + "\"" : string.Empty) + "><a href=\"" + HttpUtility.HtmlAttributeEncode(currentNode.RootNode.Url) + "\">" + HttpUtility.HtmlEncode(currentNode.RootNode.Title) + "</a></span>" + ((iLevel > 0) ? " " + Separator + " " + sFullLink : string.Empty);
                }


				output.Write(sFullLink);

				
			}

			catch (Exception ex)
			{
				// Any exception from the provider, the SharePoint lookup or the string building
				// ends here, and its message replaces the whole trail.
				output.Write(ex.Message);
			}
		}
	}
}
