// Stand-in for the plug-in update web service that the NG123ScanUpdates proxy calls: the real
// service is the maker's server and can't be had here. It answers the proxy's six SOAP 1.1 calls
// from a catalog file and serves the files of a folder over GET and HEAD.
namespace ElbeLix.StandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    /// <summary>
    /// Stand-in web service bound to 127.0.0.1
    /// </summary>
    public class NG123ScanUpdatesServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://tempuri.org/";
        private readonly HttpListener listener = new HttpListener();
        private readonly Uri baseUrl;
        private readonly XElement catalog;
        private readonly string filesFolder;
        private readonly string expectedAuthorization;

        /// <summary>
        /// Initializes a new instance of the NG123ScanUpdatesServer class.
        /// </summary>
        /// <param name="port">Port on 127.0.0.1 to listen on</param>
        /// <param name="catalogPath">Catalog of plug-ins, languages and the manifest URL</param>
        /// <param name="filesFolder">Folder whose files are served</param>
        /// <param name="userName">User name the SOAP calls must give, or null for none</param>
        /// <param name="password">Password the SOAP calls must give</param>
        public NG123ScanUpdatesServer(int port, string catalogPath, string filesFolder, string userName, string password)
        {
            this.baseUrl = new Uri("http://127.0.0.1:" + port + "/");
            this.listener.Prefixes.Add(this.baseUrl.ToString());
            this.catalog = XElement.Load(catalogPath);
            this.filesFolder = Path.GetFullPath(filesFolder);
            if (userName != null)
            {
                this.expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            }
        }

        /// <summary>
        /// Starts the server: NG123ScanUpdatesServer port catalog.xml filesFolder [userName password]
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length != 3 && args.Length != 5)
            {
                Console.Error.WriteLine("usage: NG123ScanUpdatesServer port catalog.xml filesFolder [userName password]");
                Environment.Exit(2);
            }

            NG123ScanUpdatesServer server = new NG123ScanUpdatesServer(int.Parse(args[0]), args[1], args[2], args.Length == 5 ? args[3] : null, args.Length == 5 ? args[4] : null);
            server.Start();
            Console.WriteLine("Stand-in NG123ScanUpdates service at " + server.baseUrl + "NG123ScanUpdates.asmx");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening; requests are answered on background threads
        /// </summary>
        public void Start()
        {
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening
        /// </summary>
        public void Stop()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(state => this.Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                if (context.Request.HttpMethod == "POST")
                {
                    this.AnswerSoapCall(context);
                }
                else
                {
                    this.ServeFile(context);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void AnswerSoapCall(HttpListenerContext context)
        {
            if (this.expectedAuthorization != null && context.Request.Headers["Authorization"] != this.expectedAuthorization)
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"NG123ScanUpdates\"");
                return;
            }

            XElement call = XElement.Load(context.Request.InputStream).Element(Soap + "Body").Elements().First();
            string model = (string)call.Element(Service + "model");
            string firmware = (string)call.Element(Service + "firmware");
            string family = (string)call.Element(Service + "family");
            IEnumerable<XElement> plugins = this.catalog.Elements("Plugin");
            object result;
            switch (call.Name.LocalName)
            {
                case "GetAppUpdateManifestFileURL":
                    result = new Uri(this.baseUrl, (string)this.catalog.Element("ManifestURL")).ToString();
                    break;
                case "GetPluginListByModel":
                    result = plugins.Where(p => Supports(p, model)).Select(this.Reply);
                    break;
                case "GetPluginListByModelAndFirmware":
                    result = plugins.Where(p => Supports(p, model) && (string)p.Element("Firmware") == firmware).Select(this.Reply);
                    break;
                case "GetPluginListByFamily":
                    result = plugins.Where(p => (string)p.Element("Family") == family).Select(this.Reply);
                    break;
                case "GetAllPlugins":
                    result = plugins.Select(this.Reply);
                    break;
                case "GetLanguageList":
                    result = this.catalog.Elements("Language").Select(this.Reply);
                    break;
                default:
                    throw new InvalidOperationException("Unknown call " + call.Name.LocalName);
            }

            XElement envelope = new XElement(
                Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", new XElement(Service + (call.Name.LocalName + "Response"), new XElement(Service + (call.Name.LocalName + "Result"), result))));
            byte[] body = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// Tells whether a catalog plug-in names the model among the space-separated models it supports
        /// </summary>
        private static bool Supports(XElement plugin, string model)
        {
            return ((string)plugin.Attribute("Models") ?? string.Empty).Split(' ').Contains(model);
        }

        /// <summary>
        /// Copies a catalog item into the service's namespace; a relative DownloadURL is made absolute
        /// against this server's address, so that it names one of the served files
        /// </summary>
        private XElement Reply(XElement item)
        {
            return new XElement(
                Service + item.Name.LocalName,
                item.Elements().Select(e => new XElement(Service + e.Name.LocalName, e.Name.LocalName == "DownloadURL" ? new Uri(this.baseUrl, e.Value).ToString() : e.Value)));
        }

        private void ServeFile(HttpListenerContext context)
        {
            string path = Path.GetFullPath(Path.Combine(this.filesFolder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
            if (!path.StartsWith(this.filesFolder + Path.DirectorySeparatorChar) || !File.Exists(path))
            {
                context.Response.StatusCode = 404;
                return;
            }

            using (FileStream file = File.OpenRead(path))
            {
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = file.Length;
                if (context.Request.HttpMethod == "GET")
                {
                    file.CopyTo(context.Response.OutputStream);
                }
            }
        }
    }
}
