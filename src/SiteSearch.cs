/*
 * A web control that renders a label, a text box and a search button, and on postback sends the
 * browser to a results page with the typed text in the "k" query value. Every setting is kept in
 * ViewState, and each property returns a built-in default when nothing is stored. RenderControl
 * does both jobs: it first reads the posted form by the same names it writes into the markup, then
 * writes the markup again.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace SYVIREX.UI.WebControls
{
    [ToolboxData("<{0}:SiteSearch runat=server></{0}:SiteSearch>"), DefaultProperty("Text")]
    public class SiteSearch : WebControl
    {
        [Bindable(true),
        Category("Search"),
        DefaultValue(""),
        Localizable(true)]
        public string SearchURL
        {
            get
            {
                // ToString lets any stored object serve as the URL. When nothing is stored, the
                // fixed results page path is used.
                object s = ViewState["SearchURL"];
                return s == null ? "/SearchCenter/Pagine/Results.aspx" : s.ToString();
            }
            set { ViewState["SearchURL"] = value; }
        }

        [Bindable(true),
        Category("Search"),
        DefaultValue(""),
        Localizable(true)]
        public string SearchButtonImageURL
        {
            get
            {
                String s = (String)ViewState["SearchButtonImageURL"];
                // Storing an empty string turns the button into a plain submit button below.
                // Storing null brings back the default image.
                return s == null ? "/images/Search_Arrow.jpg" : s;
            }
            set { ViewState["SearchButtonImageURL"] = value; }
        }

        [Bindable(true),
        Category("Search"),
        DefaultValue(""),
        Localizable(true)]
        public string SearchButtonTooltips
        {
            get
            {
                String s = (String)ViewState["SearchButtonTooltips"];
                return s == null ? string.Empty : s;
            }
            set { ViewState["SearchButtonTooltips"] = value; }
        }

        [System.ComponentModel.Bindable(true), System.ComponentModel.Category("Search"), System.ComponentModel.DefaultValue(""), System.ComponentModel.Localizable(true)]
        public string SearchLabel
        {
            get
            {
                String s = (String)ViewState["SearchLabel"];
                return s == null ? "Cerca" : s;
            }
            set { ViewState["SearchLabel"] = value; }
        }

        [Bindable(true),
        Category("Search styles"),
        DefaultValue(""),
        Localizable(true)]
        public string CssClassLabel
        {
            get
            {
                String s = (String)ViewState["CssClassLabel"];
                return s == null ? String.Empty : s;
            }
            set { ViewState["CssClassLabel"] = value; }
        }

        [Bindable(true),
        Category("Search styles"),
        DefaultValue(""),
        Localizable(true)]
        public string CssClassTextBox
        {
            get
            {
                String s = (String)ViewState["CssClassTextBox"];
                return s == null ? String.Empty : s;
            }
            set { ViewState["CssClassTextBox"] = value; }
        }

        [Bindable(true),
        Category("Search styles"),
        DefaultValue(""),
        Localizable(true)]
        public string CssClassButton
        {
            get
            {
                String s = (String)ViewState["CssClassButton"];
                return s == null ? String.Empty : s;
            }
            set { ViewState["CssClassButton"] = value; }
        }

        public override void RenderControl(HtmlTextWriter output)
        {
            // This override replaces the base one, which writes nothing for a hidden control.
            if (!Visible) return;
            // The button's name and id add a suffix to the control's own UniqueID and ClientID,
            // which the text box uses. This lets the postback check below tell the button's field
            // apart from the text field.
            var buttonUniqueId = UniqueID + "_button";
            var buttonClientId = ClientID + "_button";
            var sSearch = String.Empty;

            if (Page.IsPostBack)
            {
                // The Request indexer searches the query string, form, cookies and server
                // variables in turn, so a matching key from any of them is read here.
                if (Page.Request[UniqueID] != null)
                {
                    sSearch = Page.Request[UniqueID];
                    // An image input posts its click point as name.x and name.y, while a submit
                    // input posts its name, so either key shows that the button sent the form.
                    // Empty text never redirects. For example, "a b" goes to SearchURL?k=a+b,
                    // because UrlEncode turns the space into a plus sign.
                    if (sSearch.Length > 0 && (Page.Request[buttonUniqueId + ".x"] != null || Page.Request[buttonUniqueId] != null))
                    {
                        // Redirect with one argument ends the response, so the markup below is not
                        // written for that request.
                        Page.Response.Redirect(SearchURL + "?k=" + HttpUtility.UrlEncode(sSearch));
                    }
                }
            }
            //Label
            output.Write("<label class=\"" + CssClassLabel + "\" for=\"" + ClientID + "\">" + SearchLabel + "</label>");
            // The posted text is written back attribute-encoded, so a postback without a redirect
            // keeps the search in the box. The accesskey attribute is written only when AccessKey
            // is set.
            output.Write("<input class=\"" + CssClassTextBox + "\" title=\"" + ToolTip + "\" " + ((AccessKey.Length > 0) ? "accesskey=\"" + AccessKey + "\" " : string.Empty) + "type=\"text\" name=\"" + UniqueID + "\" id=\"" + ClientID + "\" value=\"" + HttpUtility.HtmlAttributeEncode(sSearch) + "\" />");

            string sToolTips = SearchButtonTooltips;

            if (String.IsNullOrEmpty(sToolTips))
                sToolTips = String.Empty;
            // A non-empty image URL gives an image input. An empty one gives a submit input with a
            // fixed caption.
            if (SearchButtonImageURL.Length > 0)
                output.Write("<input class=\"" + CssClassButton + "\" type=\"image\" value=\"\" name=\"" + buttonUniqueId + "\" id=\"" + buttonClientId + "\" title=\"" + sToolTips + "\" alt=\"" + sToolTips + "\" src=\"" + SearchButtonImageURL + "\" />");
            else
                output.Write("<input class=\"" + CssClassButton + "\" type=\"submit\" title=\"" + sToolTips + "\" value=\"Trova\" name=\"" + buttonUniqueId + "\" id=\"" + buttonClientId + "\" />");
        }
    }
}
