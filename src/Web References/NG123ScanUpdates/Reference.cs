#pragma warning disable 1591

namespace ElbeLix.NG123ScanUpdates {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Proxy of the plug-in update web service (SOAP 1.1, document/literal)
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NG123ScanUpdatesSoap", Namespace="http://tempuri.org/")]
    public partial class NG123ScanUpdates : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public NG123ScanUpdates() {
            // A local default address; every call goes here unless Url is set after construction.
            this.Url = "http://localhost/NG123ScanUpdates.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetAppUpdateManifestFileURL", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAppUpdateManifestFileURL() {
            // No parameters, so an empty array is sent; the reply's only part is the result
            // element.
            object[] results = this.Invoke("GetAppUpdateManifestFileURL", new object[0]);
            // The manifest location comes back as a plain string, not as a Uri.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetPluginListByModel", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Plugin[] GetPluginListByModel(string model) {
            // Invoke matches these values to the method's parameters by position, so their order
            // must follow the signature.
            object[] results = this.Invoke("GetPluginListByModel", new object[] {
                        model});
            // results[0] is the deserialized Result element, an array of Plugin built from the
            // reply's child elements.
            return ((Plugin[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetPluginListByModelAndFirmware", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Plugin[] GetPluginListByModelAndFirmware(string model, string firmware) {
            // The operation name here ends in AndFirmware, matching the SOAP action above; the two
            // must stay the same.
            object[] results = this.Invoke("GetPluginListByModelAndFirmware", new object[] {
                        model,
                        firmware});
            // Same cast as the other list calls; the filtering by model and firmware is done by
            // the service.
            return ((Plugin[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetPluginListByFamily", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Plugin[] GetPluginListByFamily(string family) {
            // Only the family string is sent; the service decides which plug-ins belong to it.
            object[] results = this.Invoke("GetPluginListByFamily", new object[] {
                        family});
            // An array of Plugin, cast the same way as the other list calls.
            return ((Plugin[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetAllPlugins", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Plugin[] GetAllPlugins() {
            // Asks for every plug-in the service knows, with no filter.
            object[] results = this.Invoke("GetAllPlugins", new object[0]);
            // Same Plugin[] cast as the filtered list calls.
            return ((Plugin[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLanguageList", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Language[] GetLanguageList() {
            // Each Language pairs an ID with a name, both strings.
            object[] results = this.Invoke("GetLanguageList", new object[0]);
            // The caller turns this array into whatever form it needs.
            return ((Language[])(results[0]));
        }
    }
    
    /// <summary>
    /// A plug-in as the web service describes it
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Plugin {
        
        /// <remarks/>
        public string Name;
        
        /// <remarks/>
        public string Revision;
        
        /// <remarks/>
        public string Build;
        
        /// <remarks/>
        public string ReleaseType;
        
        /// <remarks/>
        public string Family;
        
        /// <remarks/>
        public string Firmware;
        
        /// <remarks/>
        public string Size;
        
        /// <remarks/>
        public string PluginSchemaVersion;
        
        /// <remarks/>
        public string DownloadURL;
    }
    
    /// <summary>
    /// A language for which documents are provided
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Language {
        
        /// <remarks/>
        public string LanguageID;
        
        /// <remarks/>
        public string LanguageName;
    }
}
