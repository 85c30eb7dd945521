/*
 * Wraps a list of report rows of one ICryptoObjectItem kind. It serializes as an Items element
 * with one Item element per row, or as a data contract member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices.Reports
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/MelmeLin.Common.EMS")]
    public class CryptoObjectItems<T> where T : ICryptoObjectItem
    {
        public CryptoObjectItems()
        {
        }

        public CryptoObjectItems(T item)
        {
            Items = new List<T> {item};
        }

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so later changes to that list show
        /// in Items.
        /// </summary>
        public CryptoObjectItems(List<T> items) 
        {
            Items = items;
        }

        [DataMember]
        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public List<T> Items { get; set; }
    }
}
