/*
 * Drives a local REST service from five button handlers, one per operation: create by posting an
 * XML body, then list, fetch, update and delete through JSON. Every request goes to the same base
 * address, with the ID appended to the path for a single fetch and carried in the body for delete.
 * GetOneByID is shared by the fetch and update handlers and returns null for an empty response
 * body, which both treat as an unknown ID. Results and caught WebException messages are shown in
 * message boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Runtime.Serialization.Json;

namespace ConsumingDaemon
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 创建一个Person
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            #region 消费Person并返回序列化后的结果

            // Sample values are fixed; every member is a string, so Age travels as the text "25".
            Person per = new Person();
            per.ID = "1";
            per.Name = "testuser";
            per.Age = "25";
            per.Address = "Sample Province";

            HttpWebRequest request = WebRequest.Create("http://localhost:11126/RESTService/") as HttpWebRequest;
            request.KeepAlive = false;
            request.Method = "POST";
            StringWriter writer = new StringWriter();
            // A StringWriter reports UTF-16, which is why the declaration removed below names
            // utf-16.
            XmlSerializer serializer = new XmlSerializer(per.GetType());
            serializer.Serialize(writer, per);
            string str = writer.ToString();
            // Only this exact declaration text, including its trailing CRLF, is removed; any other
            // form stays in the body.
            str = str.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n", string.Empty);
            // The lazy pattern matches the first opening Person tag with the namespace attributes
            // XmlSerializer adds, and the replacement gives the root element the data contract
            // namespace instead.
            Regex reg = new Regex("<Person.*?>");
            Match mat = reg.Match(str);
            if (mat.Success)
            {
                str = str.Replace(mat.Value, "<Person xmlns=\"http://schemas.datacontract.org/2004/07/RESTFulDaemon\">");
            }
            // The event and streamError are shared with the callback, which runs on another
            // thread; streamError is read only after the event is signalled.
            AutoResetEvent arEvent = new AutoResetEvent(false);
            Exception streamError = null;
            // ContentLength must be the byte count in the default code page, not the character
            // count of str.
            byte[] buffer = Encoding.Default.GetBytes(str);
            request.ContentLength = buffer.Length;
            request.ContentType = "text/xml";
            // Set follows the try/catch, so the waiting thread is released whether the write
            // succeeded or failed.
            request.BeginGetRequestStream(iar =>
            {
                try
                {
                    Stream rs = request.EndGetRequestStream(iar);
                    rs.Write(buffer, 0, buffer.Length);
                    // Closing the request stream completes the body, which has to happen before
                    // GetResponse is called below.
                    rs.Close();
                }
                catch (Exception ex)
                {
                    streamError = ex;
                }
                arEvent.Set();
            }, null);

            // Holds the click handler until the callback has written the body or stored its
            // exception.
            arEvent.WaitOne();
            if (streamError != null)
            {
                MessageBox.Show(streamError.Message);
                return;
            }

            // The reply is decoded with the same default code page used for the request body.
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.Default))
            {
                string responseText = reader.ReadToEnd();
                MessageBox.Show(responseText);
            }

            #endregion
        }

        /// <summary>
        /// 返回所有Person
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetAll_Click(object sender, RoutedEventArgs e)
        {
            #region 返回所有Person

            try
            {
                WebClient wc = new WebClient();
                wc.Headers["Content-type"] = "application/json";
                // The response is parsed as a JSON array of Person objects.
                byte[] buff = wc.DownloadData("http://localhost:11126/RESTService");
                MemoryStream stream = new MemoryStream(buff);
                DataContractJsonSerializer jsonDCS = new DataContractJsonSerializer(typeof(List<Person>));
                List<Person> personList = jsonDCS.ReadObject(stream) as List<Person>;
                string tempStr = string.Empty;
                // IDs are joined with a trailing separator, so IDs 1 and 2 display as "1--2--".
                foreach (Person per in personList)
                {
                    tempStr += per.ID + "--";
                }
                MessageBox.Show(tempStr);
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message);
            }

            #endregion
        }

        /// <summary>
        /// 根据ID返回Person
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetOne_Click(object sender, RoutedEventArgs e)
        {
            #region 根据ID返回Person

            string id = txtGet.Text;
            try
            {
                // A WebException thrown inside GetOneByID reaches the catch below.
                var result = GetOneByID(id);
                if (result == null)
                {
                    MessageBox.Show("No person has the ID " + id);
                    return;
                }

                MessageBox.Show(result.ID + "|" + result.Name + "|" + result.Age + "|" + result.Address);
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message);
            }

            #endregion
        }

        /// <summary>
        /// Fetches one Person by appending the ID to the path; WebException is left to the caller.
        /// </summary>
        private Person GetOneByID(string id)
        {
            WebClient wc = new WebClient();
            wc.Headers["Content-type"] = "application/json";
            byte[] buff = wc.DownloadData("http://localhost:11126/RESTService/" + id);
            // An empty body means the service found nothing, so callers get null rather than a
            // parse error.
            if (buff.Length == 0)
            {
                return null;
            }
            MemoryStream stream = new MemoryStream(buff);
            DataContractJsonSerializer jsonDCS = new DataContractJsonSerializer(typeof(Person));
            Person person = jsonDCS.ReadObject(stream) as Person;
            return person;
        }

        /// <summary>
        /// 更新Person
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateOne_Click(object sender, RoutedEventArgs e)
        {
            #region 更新Person

            string id = txtUpdate.Text;
            try
            {
                // The record is fetched first so a missing ID is reported without sending a PUT.
                var per = GetOneByID(id);
                if (per == null)
                {
                    MessageBox.Show("No person has the ID " + id);
                    return;
                }

                WebClient wc = new WebClient();
                wc.Headers["Content-type"] = "application/json";
                MemoryStream perStream = new MemoryStream();
                DataContractJsonSerializer jsonDCS = new DataContractJsonSerializer(typeof(Person));
                // The record is sent back exactly as fetched; no field is changed before the PUT.
                jsonDCS.WriteObject(perStream, per);
                byte[] buff = wc.UploadData("http://localhost:11126/RESTService/", "PUT", perStream.ToArray());

                // The reply bytes are shown as text in the default code page.
                MessageBox.Show(Encoding.Default.GetString(buff));
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message);
            }

            #endregion
        }

        /// <summary>
        /// 删除Person
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteOne_Click(object sender, RoutedEventArgs e)
        {
            #region 删除Person

            string deletedID = txtDelete.Text;
            try
            {
                WebClient wc = new WebClient();
                wc.Headers["Content-type"] = "application/json";
                MemoryStream perStream = new MemoryStream();
                // Serializing a plain string produces a JSON string literal, so ID 3 is sent with
                // its quotes as "3".
                DataContractJsonSerializer jsonDCS = new DataContractJsonSerializer(typeof(string));
                jsonDCS.WriteObject(perStream, deletedID);
                // The ID travels in the DELETE body rather than in the path.
                byte[] buff = wc.UploadData("http://localhost:11126/RESTService/", "DELETE", perStream.ToArray());

                MessageBox.Show(Encoding.Default.GetString(buff));
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message);
            }

            #endregion
        }
    }
}
