//////////////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

//////////////////////////////////////////////////////////////////////////////

namespace Aladdin.CAPI.PKCS11
{
    //=========================================================================
    //
    // The PKCS#11 object.
    //
    //=========================================================================
    public class Pkcs11Object : IPkcs11Object
    {
        //---------------------------------------------------------------------
        // Basic properties of the class.
        //---------------------------------------------------------------------

        protected           Object              m_uHandle   ;
        /// <summary>
        /// Held as a boxed ClassEnum so that null can mark an undefined class, in the same way a
        /// null m_uHandle marks an undefined handle.
        /// </summary>
        protected           Object              m_Class     ;

        /// <summary>
        /// Reading throws InvalidOperationException while no handle has been set, for instance
        /// after the parameterless constructor. A value that is set is boxed into m_uHandle and
        /// unboxed back to UInt32 on read.
        /// </summary>
        public virtual UInt32 Handle
        {
            get
            {
                // The field is read once into a local, so the null test and the unboxing both use
                // the same value.
                Object value = m_uHandle;

                if (value == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return (UInt32)value;
            }
            set
            {
                m_uHandle = value;
            }
        }

        /// <summary>
        /// The shown constructors always store a ClassEnum here, and the setter takes a value type.
        /// The undefined case therefore arises only if a derived class writes null into m_Class
        /// directly.
        /// </summary>
        public ClassEnum Class
        {
            get
            {
                Object value = m_Class;

                if (value == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return (ClassEnum)value;
            }
            set
            {
                m_Class = value;
            }
        }

        //---------------------------------------------------------------------
        //
        // Construction.
        //
        //---------------------------------------------------------------------
        public Pkcs11Object(

            Pkcs11Object    prototype   )
        {
            // The handle is copied from the field, so a prototype built without a handle gives
            // a copy whose handle is also undefined. A null prototype throws NullReferenceException.
            m_uHandle       = prototype.m_uHandle;

            // The class is read through the property rather than the field, so a prototype whose
            // class field is null makes this constructor throw instead of copying the undefined
            // state.
            m_Class         = prototype.Class;

            return;
        }

        //---------------------------------------------------------------------
        //
        // Creates an object wrapping the PKCS#11 object with the specified handle.
        //
        //---------------------------------------------------------------------
        public Pkcs11Object(UInt32 hPkcs11Object)
        {
            // Only the handle is known at this point, so the class starts as Unknown rather than
            // undefined, and reading Class does not throw.
            m_uHandle = hPkcs11Object;

            m_Class = ClassEnum.Unknown;
        }

        //---------------------------------------------------------------------
        //
        // Creates an object without a handle.
        //
        //---------------------------------------------------------------------
        public Pkcs11Object()
        {
            // With a null handle, reading Handle throws until a handle is assigned.
            m_uHandle       = null;

            m_Class         = ClassEnum.Unknown;

            return;
        }

        //---------------------------------------------------------------------
        //
        // Attribute conversion, supported by derived classes only.
        //
        //---------------------------------------------------------------------
        public virtual IAttribute[] ToAttributes(params AttributesEnum[] arrAttributeType)
        {
            // Pkcs11Object has no attribute fields of its own, so both conversions throw unless a
            // derived class such as DataObject overrides them.
            throw new NotSupportedException();
        }

        public virtual void SetAttributes(IAttribute[] attributes)
        {
            throw new NotSupportedException();
        }


        //---------------------------------------------------------------------
        // The ClassEnum contains the PKCS#11 object class values.
        //---------------------------------------------------------------------
        public enum ClassEnum : uint
        {
            /// <summary>
            /// Unknown has all bits set, so it cannot collide with Data. Data is 0, the PKCS#11
            /// data object class. ToAttributes sends this numeric value as CKA_CLASS, so an object
            /// still marked Unknown reports 0xFFFFFFFF.
            /// </summary>
            Unknown = 0xFFFFFFFF,
            Data = 0x00000000
        }
    }
    //=========================================================================
    // The class describes the PKCS#11 storage object.
    //=========================================================================
	public class StorageObject : Pkcs11Object
    {
        //---------------------------------------------------------------------
        // Basic properties.
        //---------------------------------------------------------------------

        protected Object m_bToken       ;
        /// <summary>
        /// Like the base fields, these flags are boxed bools whose null means not yet defined. The
        /// label uses a plain null string for the same purpose.
        /// </summary>
        protected Object m_bPrivate     ;
        protected String m_strLabel     ;
        protected Object m_bModifiable  ;

        public  bool   Token
        {
            // U1 marshals the flag as a single byte, both on return and on assignment, matching
            // the one-byte boolean form that PKCS#11 uses.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Object value = m_bToken;

                if (value == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return (bool)value;
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                m_bToken = value;
            }
        }

        public  bool   Private
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Object value = m_bPrivate;

                if (value == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return (bool)value;
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                m_bPrivate = value;
            }
        }

        /// <summary>
        /// Assigning null makes the label undefined again, so the getter throws afterwards.
        /// </summary>
        public String Label
        {
            get
            {
                if (m_strLabel == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return m_strLabel;
            }
            set
            {
                m_strLabel = value;
            }
        }

        public  bool   Modifiable 
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Object value = m_bModifiable;

                if (value == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return (bool)value;
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                m_bModifiable = value;
            }
        }

        //---------------------------------------------------------------------
        //
        // Construction.
        //
        //---------------------------------------------------------------------
        public StorageObject(

            Pkcs11Object    prototype   ) : base (prototype)
        {
            // Only the handle and class come from the prototype. Its storage flags and label are
            // not copied, so they all start undefined here even when the prototype is a
            // StorageObject with them set.
            m_bToken        = null;
            m_bPrivate      = null;
            m_strLabel      = null;
            m_bModifiable   = null;

            return;
        }

        //---------------------------------------------------------------------
        //
        // Construction.
        //
        //---------------------------------------------------------------------
        public StorageObject()
        {
            // The implicit base call has already left the handle undefined and the class Unknown.
            // These lines then reset the storage fields.
            m_bToken        = null;
            m_bPrivate      = null;
            m_strLabel      = null;
            m_bModifiable   = null;

            return;
        }

    }// class StorageObject


    //=========================================================================
    // The class describes the PKCS#11 data object.
    //=========================================================================
    public class DataObject : StorageObject, IPkcs11Object
    {
        //---------------------------------------------------------------------
        // Basic properties.
        //---------------------------------------------------------------------
        
        protected           String              m_strApplication    ;
        protected           byte[]              m_binValue          ;

        /// <summary>
        /// Like Label, this is undefined while null, and assigning null undoes an earlier value.
        /// </summary>
        public string Application
        {
            get
            {
                if (m_strApplication == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return m_strApplication;
            }
            set
            {
                m_strApplication = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so changes made through the returned
        /// reference alter this object's value.
        /// </summary>
        public byte[] Value
        {
            get
            {
                byte[] value = m_binValue;

                if (value == null)
                {
                    throw new InvalidOperationException(Localizator.GetString("E_PROPERTY_IS_NOT_DEFINED"));
                }

                return value;
            }
            set
            {
                m_binValue = value;
            }
        }

        //---------------------------------------------------------------------
        //
        // Returns the defined attributes of the requested types (all by default).
        //
        //---------------------------------------------------------------------
        public override IAttribute[] ToAttributes(params AttributesEnum[] arrAttributeType)
        {
            // Builds the list in request order and silently leaves out every attribute whose
            // property is undefined, because each getter's InvalidOperationException is caught
            // below.
            List<IAttribute> list = new List<IAttribute>();

            AttributesEnum[] arrAttributes;

            int i = arrAttributeType.Length;

            // With no arguments, the full set of seven data object attributes is used. A non-empty
            // request is copied as given, so duplicates in it produce duplicate entries in the
            // result.
            if (i != 0)
            {
                arrAttributes = new AttributesEnum[i];

                arrAttributeType.CopyTo(arrAttributes, 0);
            }
            else
            {
                arrAttributes = new AttributesEnum[]
                {
                    AttributesEnum.CKA_APPLICATION,
                    AttributesEnum.CKA_CLASS,
                    AttributesEnum.CKA_LABEL,
                    AttributesEnum.CKA_MODIFIABLE,
                    AttributesEnum.CKA_PRIVATE,
                    AttributesEnum.CKA_TOKEN,
                    AttributesEnum.CKA_VALUE,
                };
            }

            // For example, new DataObject() with only Value set to three bytes returns two
            // attributes. They are CKA_CLASS with 0 and CKA_VALUE with those bytes, since Class is
            // always defined and the other five getters throw.
            foreach (AttributesEnum attribute in arrAttributes)
            {
                // The catch covers the getters' undefined-value exception. Any other exception
                // type escapes and abandons the whole list.
                try
                {
                    // Types outside these seven cases add nothing and raise no error.
                    switch (attribute)
                    {
                        case AttributesEnum.CKA_APPLICATION:
                            // Strings go out as UTF-8 bytes with no terminating zero, and
                            // SetAttributes decodes them back the same way.
                            list.Add(new Attribute((uint)AttributesEnum.CKA_APPLICATION, System.Text.Encoding.UTF8.GetBytes(Application)));
                            break;
                        case AttributesEnum.CKA_CLASS:
                            list.Add(new Attribute((uint)AttributesEnum.CKA_CLASS, (uint)Class));
                            break;
                        case AttributesEnum.CKA_LABEL:
                            list.Add(new Attribute((uint)AttributesEnum.CKA_LABEL, System.Text.Encoding.UTF8.GetBytes(Label)));
                            break;
                        case AttributesEnum.CKA_MODIFIABLE:
                            // Flags are encoded as one byte, 1 for true and 0 for false.
                            // SetAttributes reads any non-zero first byte as true.
                            list.Add(new Attribute((uint)AttributesEnum.CKA_MODIFIABLE, (byte)(Modifiable ? 1 : 0)));
                            break;
                        case AttributesEnum.CKA_PRIVATE:
                            list.Add(new Attribute((uint)AttributesEnum.CKA_PRIVATE, (byte)(Private ? 1 : 0)));
                            break;
                        case AttributesEnum.CKA_TOKEN:
                            list.Add(new Attribute((uint)AttributesEnum.CKA_TOKEN, (byte)(Token ? 1 : 0)));
                            break;
                        case AttributesEnum.CKA_VALUE:
                            // If Value is undefined, its getter throws before an Attribute is
                            // built, so no CKA_VALUE entry appears.
                            list.Add(new Attribute((uint)AttributesEnum.CKA_VALUE, Value));
                            break;
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }

            return list.ToArray();
        }

        //---------------------------------------------------------------------
        //
        // Assigns the properties from the given attributes.
        //
        //---------------------------------------------------------------------
        public override void SetAttributes(IAttribute[] attributes)
        {
            // Attributes are applied in array order, so a later attribute of the same type
            // overwrites an earlier one. CKA_CLASS and unlisted types are ignored, so Class never
            // changes here. A failure midway leaves the earlier assignments in place.
            foreach (IAttribute attribute in attributes)
            {
                switch ((AttributesEnum)attribute.Type)
                {
                    case AttributesEnum.CKA_APPLICATION:
                        m_strApplication = Encoding.UTF8.GetString(attribute.Value);
                        break;
                    case AttributesEnum.CKA_TOKEN:
                        // Only the first byte is examined. An empty value array makes this index
                        // throw IndexOutOfRangeException.
                        m_bToken = (attribute.Value[0] != 0);
                        break;
                    case AttributesEnum.CKA_PRIVATE:
                        m_bPrivate = (attribute.Value[0] != 0);
                        break;
                    case AttributesEnum.CKA_LABEL:
                        m_strLabel = Encoding.UTF8.GetString(attribute.Value);
                        break;
                    case AttributesEnum.CKA_VALUE:
                        // The array reference from the attribute is stored as it is, with no copy
                        // made in this method.
                        m_binValue = attribute.Value;
                        break;
                    case AttributesEnum.CKA_MODIFIABLE:
                        m_bModifiable = (attribute.Value[0] != 0);
                        break;
                }
            }
        }

        //---------------------------------------------------------------------
        //
        // Constructor.
        //
        //---------------------------------------------------------------------
        public DataObject(

            Pkcs11Object    prototype   ) : base(prototype)
        {
            // Unlike the parameterless constructor, this one keeps the prototype's class rather
            // than setting Data, and the handle also comes from the prototype.
            m_binValue          = null;

            m_strApplication    = null;

            return;
        }

        //---------------------------------------------------------------------
        //
        // Creates an empty data object.
        //
        //---------------------------------------------------------------------
        public DataObject()
        {
            // The implicit base chain has set the class to Unknown. It is replaced with Data so
            // that CKA_CLASS reports a data object, as 0.
            m_Class             = ClassEnum.Data;
            m_binValue          = null;

            m_strApplication    = null;

            return;
        }
    }// class DataObject
}

//---------------------------- END OF FILE ----------------------------------
