// Stand-in for the SharePoint host, which cannot be had here: only the members that the controls
// call. A page (.aspx) of the site is a list item titled with its file name.
using System;
using System.IO;
using System.Web;

namespace Microsoft.SharePoint
{
    public class SPSite
    {
        public SPWeb OpenWeb()
        {
            return new SPWeb();
        }
    }

    public class SPWeb : IDisposable
    {
        public object GetObject(string url)
        {
            string path = url.Split('?')[0];
            if (!path.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase)) return null;
            return new SPListItem(Path.GetFileNameWithoutExtension(path));
        }

        public void Dispose()
        {
        }
    }

    public class SPListItem
    {
        public SPListItem(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    public static class SPControl
    {
        public static SPSite GetContextSite(HttpContext context)
        {
            return new SPSite();
        }
    }
}
