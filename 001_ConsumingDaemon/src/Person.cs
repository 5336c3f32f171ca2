/*
 * Declares the Person data contract; Order fixes member order as ID, Name, Age, Address in
 * serialized output.
 */
using System.Runtime.Serialization;

namespace ConsumingDaemon
{
    //需要再次声明数据契约,为了测试得直接复制出来
    [DataContract]
    public class Person
    {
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
