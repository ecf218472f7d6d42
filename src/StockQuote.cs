using System.Configuration;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace PocketStockQuote.net.webservicex.www
{
    /// <summary>
    /// Client of the StockQuote SOAP 1.1 service; its address comes from the StockQuoteUrl setting.
    /// </summary>
    [WebServiceBinding(Name = "StockQuoteSoap", Namespace = "http://www.webserviceX.NET/")]
    public class StockQuote : SoapHttpClientProtocol
    {
        // Read before the base constructor runs: in a test runner's AppDomain under Mono, that
        // constructor swaps in System.Web's configuration system, which no longer sees appSettings.
        // The static constructor keeps the runtime from putting this read off until first use.
        private static readonly string url = ConfigurationManager.AppSettings["StockQuoteUrl"];

        static StockQuote()
        {
        }

        public StockQuote()
        {
            this.Url = url;
        }

        [SoapDocumentMethod("http://www.webserviceX.NET/GetQuote", RequestNamespace = "http://www.webserviceX.NET/", ResponseNamespace = "http://www.webserviceX.NET/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetQuote(string symbol)
        {
            object[] results = this.Invoke("GetQuote", new object[] { symbol });
            return (string)results[0];
        }
    }
}
