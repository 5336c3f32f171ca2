/*
 * Declares the HTTP contract for creating, listing, fetching, updating and deleting Person
 * records. Create and list exchange XML at the service root, while fetching one, updating and
 * deleting answer in JSON.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace RESTFulDaemon
{
    [ServiceContract]
    public interface IRestSerivce
    {
        /// <summary>
        /// This POST and the GET below share the empty template, so at the service root only the
        /// HTTP method tells create from list.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "", Method = "POST",
            RequestFormat = WebMessageFormat.Xml,
            ResponseFormat = WebMessageFormat.Xml)]
        Person CreatePerson(Person createPerson);

        [WebGet(UriTemplate = "",
          RequestFormat = WebMessageFormat.Xml,
          ResponseFormat = WebMessageFormat.Xml)]
        [OperationContract]
        List<Person> GetAllPerson();

        /// <summary>
        /// The "{id}" template binds the path segment after the base address to the id argument.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{id}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        Person GetAPerson(string id);

        [OperationContract]
        [WebInvoke(UriTemplate = "", Method = "PUT",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        string UpdatePerson(Person updatePerson);

        [OperationContract]
        [WebInvoke(UriTemplate = "", Method = "DELETE",
            ResponseFormat = WebMessageFormat.Json)]
        string DeletePerson(string id);

    }
}
