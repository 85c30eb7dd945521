/*
 * Represents a directory container in an account system as a serializable data contract. It has a
 * static comparison of its identity fields and a Wrap method that returns a detached copy. The
 * copy keeps the serialized fields but leaves out the parent container link and the
 * DirectoryEntry. The copy is marked as wrapped, so calling Wrap on it again returns the same
 * object.
 */
using System.DirectoryServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Common.AccountSystem
{
    [DataContract()]
    public class Container : IAccountSystemObject, IWrapping<Container>
    {
        /// <summary>
        /// 标识本引用对象是否已经对真实对象进行了引用包装
        /// </summary>
        protected bool m_Wrapped;

        /// <summary>
        /// 比较两个对象容器的主要属性
        /// </summary>
        public static bool Compare(Container container1, Container container2)
        {
            // Two nulls count as equal and exactly one null counts as unequal, so the field checks
            // below never dereference null.
            if ( container1 == null
                && container2 == null)
            {
                return true;
            }

            if ( container1 == null
                || container2 == null)
            {
                return false;
            }

            // Only identity and placement are compared, so two containers that differ only in
            // ParentObjectName or IsVisible compare equal. String == is ordinal and
            // case-sensitive, so "Users" and "users" make the containers unequal.
            return container1.ExternalId == container2.ExternalId
                && container1.Name == container2.Name
                && container1.ParentObjectId == container2.ParentObjectId
                && container1.AccountSystemId == container2.AccountSystemId;
        }

        #region IAccountSystemObject 成员
        
        [DataMember()]
        public int AccountSystemId
        {
            get;
            set;
        }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public string ExternalId { get; set; }

        [DataMember()]
        public string ParentObjectId { get; set; }

        /// <summary>
        /// 获取外部标识符
        /// </summary>
        public string ObjectId
        {
            get
            {
                // ObjectId is read-only and mirrors ExternalId, so assigning ExternalId also
                // changes ObjectId.
                return ExternalId;
            }
        }
        #endregion

        [DataMember()]
        public string ParentObjectName { get; set; }

        /// <summary>
        /// 父容器
        /// </summary>
        [XmlIgnore()]
        [IgnoreDataMember()]
        public Container ParentContainer { get; set; }

        /// <summary>
        /// The live directory handle is left out of both XML and data contract serialization, so it
        /// is null after deserialization and in every wrapped copy.
        /// </summary>
        [XmlIgnore()]
        [IgnoreDataMember()]
        public DirectoryEntry Entry { get; set; }

        [DataMember()]
        public bool IsVisible { get; set; }

        #region IWrapping<Container> 成员
        
        /// <summary>
        /// 返回当前实例的包装对象
        /// </summary>
        public Container Wrap()
        {
            // 如果本身已经是包装对象了则直接返回
            if (m_Wrapped)
            {
                // Returning the same instance means repeated Wrap calls do not build copies of
                // copies.
                return this;
            }

            // m_Wrapped is not a data member, so a deserialized copy arrives unwrapped, and
            // calling Wrap on it creates a new copy.
            return new Container()
            {
                m_Wrapped = true,
                AccountSystemId = this.AccountSystemId,
                Name = this.Name,
                ExternalId = this.ExternalId,
                ParentObjectId = this.ParentObjectId,
                ParentObjectName = this.ParentObjectName,
                IsVisible = this.IsVisible
            };
        }

        #endregion
    }
}
