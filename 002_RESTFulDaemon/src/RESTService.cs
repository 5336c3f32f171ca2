/*
 * Keeps Person records in memory and serves the contract's operations against them. The single
 * instance mode means one object handles every request, so the list persists for the host's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Linq;
using System.Web;
using System.Runtime.Serialization;

namespace RESTFulDaemon
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class RESTService : IRestSerivce
    {
        List<Person> persons = new List<Person>();
        /// <summary>
        /// Static counter behind the IDs, which start at "1" and are never reused after a delete;
        /// the third create yields "3" even if earlier records were removed.
        /// </summary>
        static int tCount = 0;

        public Person CreatePerson(Person person)
        {
            tCount++;
            // Replaces whatever ID the client sent.
            person.ID = tCount.ToString();
            persons.Add(person);
            return person;
        }

        public List<Person> GetAllPerson()
        {
            // Returns a new list holding the same Person objects.
            return persons.ToList<Person>();
        }

        public Person GetAPerson(string id)
        {
            // Returns null when no ID matches.
            return persons.FirstOrDefault(e => e.ID.Equals(id));
        }

        public string UpdatePerson(Person updatePerson)
        {
            // A null body matches nothing and falls through to "Person not found".
            var person = persons.FirstOrDefault(e => updatePerson != null && e.ID.Equals(updatePerson.ID));
            if (person == null)
            {
                return "Person not found";
            }
            // The ID is kept, and each other field gets "[updated]" appended, so Age "30" becomes
            // "30[updated]".
            person.Name = updatePerson.Name + "[updated]";
            person.Age = updatePerson.Age + "[updated]";
            person.Address = updatePerson.Address + "[updated]";
            return "Updated success";
        }

        public string DeletePerson(string id)
        {
            // Reports "success" even when no record matched.
            persons.RemoveAll(e => e.ID.Equals(id));
            return "success";
        }
    }

    [DataContract]
    public class Person {
        [DataMember(Order = 1)]
        public string ID;
        [DataMember(Order = 2)]
        public string Name;
        [DataMember(Order = 3)]
        public string Age;
        [DataMember(Order = 4)]
        public string Address;
    }
}
