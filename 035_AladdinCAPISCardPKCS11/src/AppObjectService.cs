/*
 * Runs PKCS#11 object operations (create, destroy, read and write attributes, find) against the
 * session held by a shared session service. Each call turns the caller's object into an attribute
 * array or a handle, passes the current session handle to the module, and maps the result back
 * onto the object. Every method logs any exception at debug level and rethrows it unchanged. Copy,
 * Select and Description throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Aladdin.CAPI.PKCS11;
using Aladdin.CAPI;
using System.Diagnostics;
using Aladdin.CAPI.SCard;

namespace Aladdin.CAPI.SCard.PKCS11
{
    public class AppObjectService : IObjectManagementFunctions, IAppletService
    {
        #region Application Private Members

        /// <summary>
        /// Shared by every method's catch block, which logs here before rethrowing.
        /// </summary>
        private log4net.ILog m_log = log4net.LogManager.GetLogger("ServicesLogging");

        /// <summary>
        /// Comes either from a library name or from the caller, so several services can share one
        /// module instance.
        /// </summary>
        private Module m_Module;

        private AppSessionService m_SessionService;

        #endregion

        #region IAppletService Members

        public virtual IAppletServiceDescription Description
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IObjectManagementFunctions Members

        public virtual void Select()
        {
            throw new NotSupportedException();
        }

        public uint Pkcs11Session
        {
            // Read from the session service on each access rather than cached, so every object
            // call uses that service's current session.
            get { return m_SessionService.Pkcs11Session; }
        }

        #region Constructor

        public AppObjectService(String strDllName, AppSessionService sessionService)
        {
            this.m_Module = new Module(strDllName);
            this.m_SessionService = sessionService;
        }

        public AppObjectService(Module pkcsModule, AppSessionService sessionService)
        {
            this.m_Module = pkcsModule;
            this.m_SessionService = sessionService;
        }

        #endregion



        public virtual void CreateObject(IPkcs11Object pkcs11Object)
        {
            try
            {
                IAttribute[] attributeTable = pkcs11Object.ToAttributes();
                uint nHandle = m_Module.CreateObject(this.Pkcs11Session, attributeTable);
                // A zero handle counts as failure: the bare exception goes to the catch below, is
                // logged and rethrown, and the object's Handle is left unchanged.
                if (nHandle == 0)
                    throw new System.Exception();
                pkcs11Object.Handle = nHandle;
            }
            catch (System.Exception exception)
            {
                m_log.Debug("Pkcs11ObjectManagementFunctions.CreateObject() error.", exception);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public virtual void CopyObject(IPkcs11Object sourceObject, IPkcs11Object newObject)
        {
            throw new NotSupportedException();
        }

        public virtual void DestroyObject(IPkcs11Object pkcs11Object)
        {
            try
            {
                // The object's Handle is not cleared afterwards, so it still holds the destroyed
                // handle.
                m_Module.DestroyObject(this.Pkcs11Session, pkcs11Object.Handle);
            }
            catch (System.Exception exception)
            {
                m_log.Debug("Pkcs11ObjectManagementFunctions.DestroyObject() error.", exception);
                throw;
            }
        }

        public virtual void GetAttributeValue(IPkcs11Object pkcs11Object, params AttributesEnum[] arrAttributeTypes)
        {
            try
            {
                AttributesEnum[] attributesEnum;

                // An empty request falls back to a fixed set of seven common attributes; otherwise
                // exactly the requested types are read, in the same order.
                if (arrAttributeTypes.Length > 0)
                {
                    attributesEnum = new AttributesEnum[arrAttributeTypes.Length];
                    arrAttributeTypes.CopyTo(attributesEnum, 0);
                }
                else
                {
                    attributesEnum = new AttributesEnum[] { AttributesEnum.CKA_APPLICATION, AttributesEnum.CKA_CLASS, AttributesEnum.CKA_LABEL, AttributesEnum.CKA_MODIFIABLE, AttributesEnum.CKA_PRIVATE, AttributesEnum.CKA_TOKEN, AttributesEnum.CKA_VALUE };
                }

                List<uint> attributesEnumList = new List<uint>();

                // Each enum value is cast to its numeric PKCS#11 attribute type, which is what the
                // module call takes.
                foreach (AttributesEnum attributeEnum in attributesEnum)
                    attributesEnumList.Add((uint)attributeEnum);

                IAttribute[] attributeTable = m_Module.GetAttributes(this.Pkcs11Session, pkcs11Object.Handle, attributesEnumList.ToArray());
                // The values read from the token are written back onto the same object.
                pkcs11Object.SetAttributes(attributeTable);
            }
            catch (System.Exception exception)
            {
                m_log.Debug("Pkcs11ObjectManagementFunctions.GetAttributeValue() error.", exception);
                throw;
            }
        }

        public virtual void SetAttributeValue(IPkcs11Object pkcs11Object, params AttributesEnum[] arrAttributeTypes)
        {
            try
            {
                List<IAttribute> attributeTable = new List<IAttribute>();


                foreach (IAttribute attribute in pkcs11Object.ToAttributes(arrAttributeTypes))
                {
                    // Class, token, private and modifiable attributes are dropped even when
                    // requested. For example, a request for LABEL and CLASS sends only LABEL, and
                    // a request for just CLASS sends an empty array.
                    if (attribute.Type != (uint)AttributesEnum.CKA_CLASS
                        && (uint)AttributesEnum.CKA_TOKEN != attribute.Type
                        && (uint)AttributesEnum.CKA_PRIVATE != attribute.Type
                        && (uint)AttributesEnum.CKA_MODIFIABLE != attribute.Type)
                        attributeTable.Add(attribute);
                }
                m_Module.SetAttributes(this.Pkcs11Session, pkcs11Object.Handle, attributeTable.ToArray());
            }
            catch (System.Exception exception)
            {
                m_log.Debug("Pkcs11ObjectManagementFunctions.SetAttributeValue() error.", exception);
                throw;
            }
        }

        public virtual IPkcs11Object[] FindObjects(IPkcs11Object templateObject, params AttributesEnum[] arrAttributeTypes)
        {
            try
            {
                // The template's selected attributes form the search criteria. Each matching
                // handle is wrapped in a new object that carries only its handle, so callers must
                // use GetAttributeValue to fill in values. No match gives an empty array.
                uint[] handleTable = this.m_Module.FindObjects(this.Pkcs11Session, templateObject.ToAttributes(arrAttributeTypes));
                List<Pkcs11Object> objects = new List<Pkcs11Object>();
                foreach (uint handle in handleTable)
                    objects.Add(new Pkcs11Object(handle));
                return objects.ToArray();
            }
            catch (System.Exception exception)
            {
                m_log.Debug("Pkcs11ObjectManagementFunctions.FindObjects() error.", exception);
                throw;
            }
        }

        #endregion
    }
}
