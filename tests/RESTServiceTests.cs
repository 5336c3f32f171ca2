/*
 * Integration tests for the REST service: one host from Program.CreateHost is opened once for the
 * whole class, and each test drives it over HTTP with WebClient, sending XML or JSON and parsing
 * replies with data-contract serializers. The last two tests call RESTService directly instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.Text;
using Xunit;

namespace RESTFulDaemon.Tests
{
    // 程序自己创建的Host，所有测试共用一次
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// The host is built at field initialisation, opened in the constructor, and closed once in
        /// Dispose after every test in the class has run.
        /// </summary>
        readonly WebServiceHost host = Program.CreateHost();

        public HostFixture()
        {
            host.Open();
        }

        public void Dispose()
        {
            host.Close();
        }
    }

    // 所有测试共用端口11126，放在一个类里顺序执行
    public class RESTServiceTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// Must match Program.Address; the trailing slash lets GetOne append an ID directly.
        /// </summary>
        const string Url = "http://localhost:11126/RESTService/";

        static Person Create(string name)
        {
            WebClient wc = new WebClient();
            wc.Headers["Content-Type"] = "application/xml";
            // The namespace must match the Person data contract or the body is not bound. The name
            // is concatenated unescaped, so callers pass plain text only.
            string xml = "<Person xmlns=\"http://schemas.datacontract.org/2004/07/RESTFulDaemon\"><ID>1</ID><Name>" + name
                + "</Name><Age>25</Age><Address>Sample Province</Address></Person>";
            byte[] buff = wc.UploadData(Url, "POST", Encoding.UTF8.GetBytes(xml));
            // The reply is parsed as XML, matching the XML request.
            return (Person)new DataContractSerializer(typeof(Person)).ReadObject(new MemoryStream(buff));
        }

        static Person GetOne(string id)
        {
            byte[] buff = new WebClient().DownloadData(Url + id);
            // A plain GET with no Accept header; the reply is parsed as JSON.
            return (Person)new DataContractJsonSerializer(typeof(Person)).ReadObject(new MemoryStream(buff));
        }

        [Fact]
        public void CreateAnswersThePersonWithTheIdTheServiceGave()
        {
            Person first = Create("first");
            Person created = Create("create");

            // Two creates in a row must get consecutive IDs, e.g. 4 then 5, whatever ID the XML
            // sent.
            Assert.Equal(int.Parse(first.ID) + 1, int.Parse(created.ID));
            Assert.Equal("create", created.Name);
            Assert.Equal("25", created.Age);
            Assert.Equal("Sample Province", created.Address);
        }

        [Fact]
        public void GetAllListsThePersonsCreatedAsXml()
        {
            Person first = Create("first");
            Person second = Create("second");

            byte[] buff = new WebClient().DownloadData(Url);
            List<Person> persons = (List<Person>)new DataContractSerializer(typeof(List<Person>)).ReadObject(new MemoryStream(buff));

            // Filters to the two IDs just created, since the list may hold other tests' persons,
            // and expects them in creation order.
            Assert.Equal(new[] { "first", "second" }, persons.Where(p => p.ID == first.ID || p.ID == second.ID).Select(p => p.Name));
        }

        [Fact]
        public void GetOneAnswersThatPersonAsJson()
        {
            // An extra person is created first so the lookup must really pick by ID.
            Create("other");
            Person created = Create("one");

            Person found = GetOne(created.ID);

            Assert.Equal(created.ID, found.ID);
            Assert.Equal("one", found.Name);
            Assert.Equal("25", found.Age);
            Assert.Equal("Sample Province", found.Address);
        }

        [Fact]
        public void UpdateMarksEachFieldAsUpdated()
        {
            Person created = Create("before");
            created.Name = "after";
            created.Age = "26";
            created.Address = "Other Province";
            MemoryStream body = new MemoryStream();
            // Serialised with the server-given ID so the PUT targets the existing person.
            new DataContractJsonSerializer(typeof(Person)).WriteObject(body, created);

            WebClient wc = new WebClient();
            wc.Headers["Content-Type"] = "application/json";
            string answer = Encoding.UTF8.GetString(wc.UploadData(Url, "PUT", body.ToArray()));

            // The reply is a JSON string, hence the surrounding quotes.
            Assert.Equal("\"Updated success\"", answer);
            Person found = GetOne(created.ID);
            Assert.Equal("after[updated]", found.Name);
            Assert.Equal("26[updated]", found.Age);
            Assert.Equal("Other Province[updated]", found.Address);
        }

        // Mono的WCF不把DELETE的请求体交给操作，这里直接调用DeletePerson
        [Fact]
        public void DeleteRemovesOnlyThatPerson()
        {
            RESTService service = new RESTService();
            Person first = service.CreatePerson(new Person { Name = "first" });
            Person second = service.CreatePerson(new Person { Name = "second" });

            Assert.Equal("success", service.DeletePerson(first.ID));

            // The listing must hold exactly the second person's ID.
            Assert.Equal(new[] { second.ID }, service.GetAllPerson().Select(p => p.ID));
        }

        [Fact]
        public void GetOneOfAnUnknownIdFindsNoPerson()
        {
            RESTService service = new RESTService();
            service.CreatePerson(new Person { Name = "first" });

            // An unknown ID yields null rather than an exception.
            Assert.Null(service.GetAPerson("unknown"));
        }
    }
}
