/*
 * Runs the REST service as a console program: CreateHost builds a WebServiceHost at the fixed
 * Address with one web HTTP endpoint, and Main opens it, serves until Enter is read, then closes
 * it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace RESTFulDaemon
{
    public class Program
    {
        public const string Address = "http://localhost:11126/RESTService";

        /// <summary>
        /// 创建承载RESTService的Host
        /// </summary>
        public static WebServiceHost CreateHost()
        {
            WebServiceHost host = new WebServiceHost(typeof(RESTService), new Uri(Address));
            // The empty relative address puts the endpoint at Address itself, so requests go
            // straight to that URL.
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IRestSerivce), new WebHttpBinding(), "");
            // Automatic format selection lets one operation answer XML or JSON, following the
            // request's Accept header or body format.
            endpoint.Behaviors.Add(new WebHttpBehavior { AutomaticFormatSelectionEnabled = true });
            return host;
        }

        static void Main(string[] args)
        {
            WebServiceHost host = CreateHost();
            host.Open();
            Console.WriteLine("RESTService is running at " + Address + "/ , press Enter to stop.");
            Console.ReadLine();
            host.Close();
        }
    }
}
