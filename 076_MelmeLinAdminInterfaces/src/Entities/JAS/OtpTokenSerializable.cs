/*
 * Converts OTP token data between the domain types (OtpTokenCollection, OtpToken, OtpCounter,
 * OtpCounterPreferences) and XML-serializable mirror classes. Each mirror has a parameterless
 * constructor for XmlSerializer, a constructor that copies from the domain object, and a Get
 * method that builds the domain object back. Conversion nests downward: the collection converts
 * its tokens, each token its counters, and each counter its preferences. The round trip is not
 * symmetric: preferences are written only for TOTP counters, and preferences read back always get
 * password authentication mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MelmeLin.Admin.Interfaces.JAS;
using SYRERIX.Common.Tracing;

namespace MelmeLin.Admin.Interfaces.Entities.JAS
{
    /// <summary>
    /// Tokens appear as repeated OtpToken elements directly under the OtpTokens root, with no
    /// wrapper element between them.
    /// </summary>
    [XmlRoot("OtpTokens")]
    public class OtpTokenCollectionSerializable
    {
        [XmlElement("OtpToken")]
        public List<OtpTokenSerializable> Tokens { get; set; }

        public OtpTokenCollectionSerializable()
        {
            Tokens = new List<OtpTokenSerializable>();
        }


        /// <summary>
        /// When otpTokens is null, Tokens is left null here rather than set to an empty list as in
        /// the parameterless constructor.
        /// </summary>
        public OtpTokenCollectionSerializable(OtpTokenCollection otpTokens)
        {
            if (otpTokens == null)
            {
                return;
            }

            // Null entries are dropped, so a source with three tokens, one of them null, produces
            // a list of two.
            Tokens = new List<OtpTokenSerializable>(otpTokens.Tokens.Where(t => t != null).Select(t => new OtpTokenSerializable(t)));
        }


        /// <summary>
        /// Each serialized token is turned back into an OtpToken in list order through GetOtpToken.
        /// </summary>
        public OtpTokenCollection GetOtpTokenCollection()
        {
            return new OtpTokenCollection(Tokens.Select(t => t.GetOtpToken()));
        }
    }


    public class OtpTokenSerializable
    {
        [XmlAttribute]
        public string SerialNumber { get; set; }

        [XmlAttribute]
        public string TokenModel { get; set; }

        /// <summary>
        /// The date stays a string and is copied to and from ManufactureDateString, so no date
        /// parsing happens in this class.
        /// </summary>
        [XmlAttribute]
        public string ManufactureDate { get; set; }

        [XmlAttribute]
        public string UserDomain { get; set; }

        [XmlAttribute]
        public string UserName { get; set; }

        [XmlAttribute]
        public string UserEmail { get; set; }
        
        [XmlAttribute]
        [TraceSecret]
        public string Pin { get; set; }

        [XmlAttribute]
        public bool Enabled { get; set; }

        
        /// <summary>
        /// With no name given, XmlArray uses the property name, so counters are written inside an
        /// OtpCounters element with one OtpCounter child each.
        /// </summary>
        [XmlArray]
        [XmlArrayItem("OtpCounter")]
        public List<OtpCounterSerializable> OtpCounters { get; set; }

        public OtpTokenSerializable() { }

        public OtpTokenSerializable(OtpToken otpToken)
        {
            SerialNumber = otpToken.SerialNumber;
            TokenModel = otpToken.TokenModel;
            ManufactureDate = otpToken.ManufactureDateString;
            UserDomain = otpToken.UserDomain;
            UserName = otpToken.UserName;
            UserEmail = otpToken.UserEmail;
            Pin = otpToken.Pin;
            Enabled = otpToken.Enabled;

            // A null counter list leaves OtpCounters null, and null counter entries are skipped.
            if (otpToken.OtpCounters != null)
            {
                OtpCounters = new List<OtpCounterSerializable>(otpToken.OtpCounters.Where(c => c != null)
                                                                                   .Select(c => new OtpCounterSerializable(c)));
            }
        }

        public OtpToken GetOtpToken()
        {
            var otpToken = new OtpToken
            {
                SerialNumber = SerialNumber,
                TokenModel = TokenModel,
                ManufactureDateString = ManufactureDate,
                UserDomain = UserDomain,
                UserName = UserName,
                UserEmail = UserEmail,
                Pin = Pin,
                Enabled = Enabled
            };

            // A missing counter list leaves OtpCounters on the new token unset instead of giving
            // it an empty array.
            if (OtpCounters != null)
            {
                otpToken.OtpCounters = OtpCounters.Select(c => c.GetOtpCounter()).ToArray();
            }

            return otpToken;
        }
    }

    public class OtpCounterSerializable
    {
        [XmlAttribute]
        public int SlotId { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string Prefix { get; set; }

        [XmlAttribute]
        public string Algorithm { get; set; }

        /// <summary>
        /// XmlSerializer writes a byte array held in an attribute as base64 text.
        /// </summary>
        [XmlAttribute]
        [TraceSecret]
        public Byte[] IV { get; set; }

        [XmlAttribute]
        public long CounterInitialValue { get; set; }

        [XmlElement]
        public OtpCounterPreferencesSerializable Preferences { get; set; }

        /// <summary>
        /// Создание объекта OtpCounter для сериализации из окружения
        /// </summary>
        public OtpCounterSerializable() { }

        /// <summary>
        /// Создание сериализуемого объекта OtpCounter
        /// </summary>
        /// <param name="otpCounter"></param>
        public OtpCounterSerializable(OtpCounter otpCounter)
        {
            SlotId = otpCounter.SlotId;
            Description = otpCounter.Description;
            Prefix = otpCounter.Prefix;
            Algorithm = otpCounter.Algorithm;
            IV = otpCounter.IV;
            CounterInitialValue = otpCounter.CounterInitialValue;

            // Preferences are written only when present and the counter's AlgorithmType is TOTP,
            // so any preferences on a HOTP counter are not exported.
            if (otpCounter.Preferences != null && otpCounter.AlgorithmType == OtpAlgorithmType.TOTP)
            {
                Preferences = new OtpCounterPreferencesSerializable(otpCounter.Preferences);
            }
        }

        public OtpCounter GetOtpCounter()
        {
            var otpCounter = new OtpCounter
            {
                Algorithm = Algorithm,
                SlotId = SlotId,
                Description = Description,
                Prefix = Prefix,
                IV = IV,
                CounterInitialValue = CounterInitialValue
            };

            // When the XML has no Preferences element, the counter's Preferences stays unset.
            if (Preferences != null)
            {
                otpCounter.Preferences = Preferences.GetOtpCounterPreferences();
            }

            return otpCounter;
        }
    }

    public class OtpCounterPreferencesSerializable
    {
        [XmlAttribute]
        public int PasswordInterval { get; set; }

        [XmlAttribute]
        public long SyncStartTime { get; set; }

        public OtpCounterPreferencesSerializable() { }

        public OtpCounterPreferencesSerializable(OtpCounterPreferences otpCounterPreferences)
        {
            PasswordInterval = otpCounterPreferences.PasswordInterval;
            SyncStartTime = otpCounterPreferences.SyncStartTime;
        }

        public OtpCounterPreferences GetOtpCounterPreferences()
        {
            // AuthenticationMode is not part of the XML, so every preferences object read back
            // gets AuthenticationMode.Password.
            return new OtpCounterPreferences
            {
                AuthenticationMode = AuthenticationMode.Password,
                PasswordInterval = PasswordInterval,
                SyncStartTime = SyncStartTime
            };
        }
    }
}
