// Stand-in for the SharePoint host, which cannot be had here: only the members that the controls
// call. The site is the request's own URL up to the application's path, and a page (.aspx) of it
// is a list item titled with its file name.
using System;
using System.IO;
using System.Web;

namespace Microsoft.SharePoint
{
    public class SPSite
    {
        private readonly string url;

        public SPSite(string url)
        {
            this.url = url;
        }

        public SPWeb OpenWeb()
        {
            return new SPWeb(url);
        }
    }

    public class SPWeb : IDisposable
    {
        public SPWeb(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }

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
            Uri url = context.Request.Url;
            return new SPSite(url.GetLeftPart(UriPartial.Authority) + context.Request.ApplicationPath.TrimEnd('/'));
        }
    }
}
