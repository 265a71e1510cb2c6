/*
 * Starts one server per site with bash example/serve, passing the port in PORT, and blocks until
 * each server answers its test page. Get and Post share one client that does not follow redirects.
 * Dispose stops the servers in the order they started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;

namespace SYVIREX.UI.WebControls.Tests
{
    /// <summary>
    /// Serves the example site and the rules site of tests/site with example/serve, as a user
    /// starts it, and stops both servers by their process ids.
    /// </summary>
    public sealed class Sites : IDisposable
    {
        public const string Example = "http://127.0.0.1:18080/Pages/Archive/Report.aspx";
        public const string Rules = "http://127.0.0.1:18090/Lists/Documents/Page.aspx";

        /// <summary>
        /// Because redirects are not followed, tests can read the 302 status and the Location
        /// header.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        private readonly List<Process> servers = new List<Process>();

        public Sites()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "example", "serve"))) root = Path.GetDirectoryName(root);
            Serve(root, "", 18080, Example);
            Serve(root, " tests/site", 18090, Rules);
        }

        private void Serve(string root, string site, int port, string page)
        {
            var start = new ProcessStartInfo("bash", "example/serve" + site) { WorkingDirectory = root, UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = port.ToString();
            servers.Add(Process.Start(start));
            // Polls once a second, at most 180 times, and stops early if the server process has
            // exited.
            for (int second = 0; second < 180 && !servers[servers.Count - 1].HasExited; second++)
            {
                try
                {
                    // .Result wraps a refused connection in an AggregateException, which is
                    // ignored while the server is still starting.
                    if (client.GetAsync(page).Result.IsSuccessStatusCode) return;
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(1000);
            }
            throw new TimeoutException(page + " did not answer");
        }

        public string Get(string page)
        {
            return client.GetStringAsync(page).Result;
        }

        /// <summary>Posts the page's form back with its __VIEWSTATE and the given name, value pairs.</summary>
        public HttpResponseMessage Post(string page, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // The view state comes from a fresh GET. If none is found, the field is posted empty.
            form["__VIEWSTATE"] = Regex.Match(Get(page), "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
            // fields alternates names and values, so it needs an even length. A repeated name
            // keeps its last value.
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            return client.PostAsync(page, new FormUrlEncodedContent(form)).Result;
        }

        public void Dispose()
        {
            foreach (Process server in servers)
            {
                Process.Start("kill", "-TERM " + server.Id).WaitForExit();
                server.WaitForExit();
            }
        }
    }
}
