/*
 * Gathers paged certificate records, models a product license, and wraps Entity Framework database
 * access. A License object holds product and licensee data, a list of named features and a list of
 * validation rules set by Configure. UseFeature asks those rules whether a requested feature value
 * is allowed, and Serialize and Deserialize turn the license into XML bytes and back.
 * LicenseVersion stores up to four version parts, with -1 as a wildcard that comparison treats as
 * matching anything. DbContextFactory picks a reflection-loaded PostgreSQL factory or SQL Server
 * classes by ContextDbType and maps SQL Server error numbers to localized messages. NativeDbSet
 * forwards the IDbSet interface to an Entity Framework DbSet.
 */
#pragma warning disable 1591

namespace MelmeLin.Admin.Interfaces.Extensions {
    public static class IntergrationManagerExtension {
        
        /// <summary>
        /// Collects every certificate object of one workstation by calling
        /// GetWorkstationCertificateObjects repeatedly, up to 1000 records per call, and joins the
        /// batches into a single array. When the first call reports a total of zero, the loop stops
        /// after that call and an empty array is returned.
        /// </summary>
        public static MelmeLin.Admin.Interfaces.Entities.EMS.CertificateObject[] GetAllWorkstationCertificates(this MelmeLin.Interfaces.IIntegrationManager integrationManager, int workstationId) {
            SYRERIX.Common.Helpers.CheckNull(integrationManager, "integrationManager");
            MelmeLin.Admin.Interfaces.Entities.EMS.CertificateObjectSearchParameter pars = new MelmeLin.Admin.Interfaces.Entities.EMS.CertificateObjectSearchParameter();
            // The only filter is equality on WorkstationId, so records of other workstations are
            // never returned; the argument passed after the filter on each call is null.
            pars.FilterParameter = new MelmeLin.Common.SmartList.FilterParameter[] {
                    new MelmeLin.Common.SmartList.EqualFilterParameter("WorkstationId", workstationId)};
            MelmeLin.Admin.Interfaces.Entities.EMS.CertificateObject[] collection;
            System.Collections.Generic.List<MelmeLin.Admin.Interfaces.Entities.EMS.CertificateObject> resList = new System.Collections.Generic.List<MelmeLin.Admin.Interfaces.Entities.EMS.CertificateObject>();
            int resCount = 0;
            int pageSize = 1000;
            // pageNumber is the paging argument, but it counts records received so far rather than
            // pages: it grows by the length of each batch. For example, with a total of 2500 the
            // calls pass 0, 1000 and 2000, receive 1000, 1000 and 500 records, and the loop ends
            // when pageNumber reaches 2500.
            int pageNumber = 0;
            do {
                // resCount is refreshed by every call, so the loop bound always follows the latest
                // total that the service reports.
                collection = integrationManager.GetWorkstationCertificateObjects(pars, null, pageNumber, pageSize, out resCount);
                // A null batch adds nothing to the result and leaves pageNumber where it was.
                if (collection != null) {
                    resList.AddRange(collection);
                    pageNumber = pageNumber + collection.Length;
                }
            }
            while ((pageNumber < resCount));
            return resList.ToArray();
        }
    }
}

namespace MelmeLin.Admin.Interfaces.Licensing {
    using System.Runtime.Serialization;
    using System;
    using MelmeLin.Common;
    using System.Collections;
    using System.Collections.Generic;
    using SYRERIX.Common;
    using System.Linq;
    
    
    /// <summary>
    /// License object used to carry out license request
    /// </summary>
    [Serializable()]
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EqualValidationRule))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(GreaterOrEqualValidationRule))]
    public class License {
        
        /// <summary>
        /// One logger is shared by all License instances and is named after the class's short name;
        /// UseFeature, Configure and the feature getters write their debug and warning output to
        /// it.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(License).Name);
        
        /// <summary>
        /// These product constants are not copied into the Version, ProductName or ProductId
        /// properties anywhere in this class; those properties stay as the caller sets them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public static readonly System.Version PRODUCT_VERSION = new System.Version("3.6.0.0");
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public const string PRODUCT_ID = "0x0811";
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public const string PRODUCT_NAME = "Enterprise Application Platform";
        
        /// <summary>
        /// The date layout is two-digit day, two-digit month and four-digit year. It is used for
        /// writing both date strings and as the first pattern tried when reading them, so changing
        /// it changes both the XML that Serialize produces and which stored strings ParseExact
        /// accepts.
        /// </summary>
        public const string DateFormat = "dd-MM-yyyy";
        
        /// <summary>
        /// UseFeature consults these rules. The field is private, so XmlSerializer, which Serialize
        /// and Deserialize use, skips it: a license read back by Deserialize starts with an empty
        /// list until Configure is called. Only the DataContract form carries the rules.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private System.Collections.Generic.List<IFeatureValidationRule> validationRules = new System.Collections.Generic.List<IFeatureValidationRule>();
        
        /// <summary>
        /// Backs the Features property. The contract name "Features" matches the element name that
        /// XmlSerializer takes from the public property, so both serialized forms use the same
        /// name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="Features")]
        private System.Collections.Generic.List<MelmeLin.Admin.Interfaces.Licensing.LicenseFeature> features = new System.Collections.Generic.List<LicenseFeature>();
        
        /// <summary>
        /// Holds StateChanged subscribers; the event's add and remove accessors forward here and
        /// OnStateChanged raises through it. The field is private and not a data member, so neither
        /// serializer carries the subscriptions.
        /// </summary>
        private readonly MelmeLin.Common.FastSmartWeakEvent<System.EventHandler<LicenseEventArgs>> _stateChanged = new MelmeLin.Common.FastSmartWeakEvent<System.EventHandler<LicenseEventArgs>>();
        
        /// <summary>
        /// XmlSerializer needs this constructor for Deserialize. VersionTo starts with every part
        /// at -1, which LicenseVersion.CompareTo treats as equal to any version. Version stays
        /// null, Activation is false and Type is Enterprise.
        /// </summary>
        public License() {
            this.VersionTo = new LicenseVersion();
            this.Activation = false;
            this.Type = LicenseType.Enterprise;
        }
        
        /// <summary>
        /// Uses the same defaults as the parameterless constructor and stores the key exactly as
        /// given, with no format check.
        /// </summary>
        public License(string key) {
            this.VersionTo = new LicenseVersion();
            this.LicenseKey = key;
            this.Activation = false;
            this.Type = LicenseType.Enterprise;
        }
        
        /// <summary>
        /// Event raised after the license is changed.
        /// </summary>
        public event System.EventHandler<LicenseEventArgs> StateChanged {
            add {
                _stateChanged.Add(value);
            }
            remove {
                _stateChanged.Remove(value);
            }
        }
        
        /// <summary>
        /// Raises StateChanged with this license as sender. State is not changed here, so callers
        /// set the State property and raise the event separately.
        /// </summary>
        protected virtual void OnStateChanged(LicenseEventArgs e) {
            _stateChanged.Raise(this, e);
        }
        
        /// <summary>
        /// Carried only by the DataContract form; XmlIgnore keeps Id out of the XML that Serialize
        /// writes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnore()]
        public int Id {
            get;
            set;
        }
        
        /// <summary>
        /// Like Id, Body appears only in the DataContract form and never in Serialize's XML.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnore()]
        public byte[] Body {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the license key(e.g. XXXX-XXXX-XXXX-XXXX).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicenseKey {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the application version. (e.g. v3.6.0).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicenseVersion Version {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the application version to.
        /// </summary>
        /// <value>The version to.</value>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicenseVersion VersionTo {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the name of the product(e.g. Enterprise Application Platform).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the product id(e.g. 0x0811).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductId {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the name/id of issuer (issuers may be distinguished by name or numeric ID because persons may have same or similar names.).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IssuedName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the product comments (e.g. "For internal use only.").
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the license purpose (e.g. "For internal use only.").
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Purpose {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the name of a licensee.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GrantedName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the generated license date (Invariant string format is "dd-MM-yyyy").
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnore()]
        public System.DateTime IssuedDate {
            get;
            set;
        }
        
        /// <summary>
        /// String form of IssuedDate. Because IssuedDate itself has XmlIgnore, XmlSerializer
        /// round-trips the date through this property under the element name IssuedDate. IsRequired
        /// makes DataContract reading fail when the member is absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        [System.Xml.Serialization.XmlElement("IssuedDate")]
        public string IssuedDateString {
            get {
                // Only the date part is written, so a time of day is lost on a round trip: a value
                // at 14:30 reads back at midnight.
                return IssuedDate.ToString(DateFormat);
            }
            set {
                IssuedDate = ParseDateTime(value);
            }
        }
        
        /// <summary>
        /// Gets or sets the start of license validity period (Invariant string format is "dd-MM-yyyy").
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnore()]
        public System.Nullable<System.DateTime> ValidFrom {
            get;
            set;
        }
        
        /// <summary>
        /// Null when ValidFrom has no value. IsNullable makes XmlSerializer write a nil element
        /// rather than omit it, and on read a null or empty string clears ValidFrom.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        [System.Xml.Serialization.XmlElement("ValidFrom", IsNullable=true)]
        public string ValidFromString {
            get {
                if (ValidFrom.HasValue) {
                    return ValidFrom.Value.ToString(DateFormat);
                }
                return null;
            }
            set {
                if (!string.IsNullOrEmpty(value)) {
                    ValidFrom = ParseDateTime(value);
                }
                else {
                    ValidFrom = null;
                }
            }
        }
        
        /// <summary>
        /// First tries DateFormat exactly, in the invariant culture. Any exception falls back to
        /// DateTime.Parse in the current culture, so strings in other layouts, such as
        /// year-month-day, still load. If the fallback fails too, its exception reaches the
        /// property setter that called this.
        /// </summary>
        private static System.DateTime ParseDateTime(string value) {
            try {
                return System.DateTime.ParseExact(value, DateFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch {
                return System.DateTime.Parse(value);
            }
        }
        
        /// <summary>
        /// Gets or sets the end of license validity period.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnore()]
        public System.Nullable<System.DateTime> ValidTo {
            // XmlIgnore with no string counterpart means Serialize's XML omits the end date; only
            // the DataContract form carries it. InstallDate, IsValid and State are handled the
            // same way.
            get;
            set;
        }
        
        /// <summary>
        /// Active period in days.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int ValidPeriod {
            // An int with IsRequired: DataContract reading fails without it, while XmlSerializer
            // always writes it because it is a public read/write property.
            get;
            set;
        }
        
        /// <summary>
        /// Install date for node-locking
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        [System.Xml.Serialization.XmlIgnore()]
        public System.Nullable<System.DateTime> InstallDate {
            // Required in the DataContract form but excluded from XML, so a license passed through
            // Serialize and Deserialize comes back with InstallDate null.
            get;
            set;
        }
        
        /// <summary>
        /// License verification status.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        [System.Xml.Serialization.XmlIgnore()]
        public bool IsValid {
            // UseFeature checks this first, so false refuses every feature. It is not part of the
            // XML, so a deserialized license reports false until someone sets it.
            get;
            set;
        }
        
        /// <summary>
        /// Gets the license feature list (e.g. Cards=100000).
        /// </summary>
        public System.Collections.Generic.List<LicenseFeature> Features {
            get {
                return features;
            }
            // Replaces the list reference. UseFeature, the rules and both feature getters read
            // whatever list is current, so later edits to the previous list no longer affect this
            // license.
            set {
                features = value;
            }
        }
        
        /// <summary>
        /// Gets the state of the license.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.Xml.Serialization.XmlIgnore()]
        public LicenseState State {
            // Excluded from XML and not updated by OnStateChanged; it changes only through this
            // setter.
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DomainName {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LicenseType Type {
            get;
            set;
        }
        
        /// <summary>
        /// Optional in the DataContract form; both constructors start it as false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public bool Activation {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactPerson {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactPersonPosition {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactPersonPhone {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactPersonMail {
            get;
            set;
        }
        
        /// <summary>
        /// Checks whether a desired feature can be used with this license.
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public virtual bool UseFeature(LicenseFeature feature) {
            // An invalid license refuses every feature before any rule runs.
            if (!this.IsValid) {
                return false;
            }
            // Starts true, so a null feature on a valid license is reported as usable.
            bool isValid = true;
            // The work runs inside MelmeLin.Common.Helpers.Do together with the method name and
            // the logger; the delegate captures isValid, which is read after Do returns.
            MelmeLin.Common.Helpers.Do(
                delegate() {
                    logger.DebugFormat("feature:{0} - {1}.", feature.Name, feature.Value);
                    if (feature != null) {
                        // A feature passes when at least one rule with exactly the same
                        // FeatureName (case-sensitive ==) validates it, given the license's whole
                        // feature list and the requested value. With no matching rule, Any returns
                        // false: if rules exist only for "Cards", a request for "Ports" is
                        // refused.
                        isValid = this.validationRules
                            .Where(rule => rule.FeatureName == feature.Name)
                            .Any(rule => rule.Validate(features, feature.Value));
                    }
                    logger.DebugFormat("Validation result:{0}.", isValid);
                }, "UseFeature", logger);
            return isValid;
        }
        
        /// <summary>
        /// Setup validation rules on this license object.
        /// </summary>
        /// <param name="featureValidationRules"></param>
        /// <param name="validationRuleWarningHandler"></param>
        public void Configure(System.Collections.Generic.IEnumerable<IFeatureValidationRule> featureValidationRules, System.EventHandler<ValidationRuleEventArgs> validationRuleWarningHandler = null) {
            // A null sequence keeps the current rules; otherwise the rules are replaced by a copy,
            // so later changes to the caller's collection do not reach this license.
            MelmeLin.Common.Helpers.Do(
                delegate() {
                    if (featureValidationRules != null) {
                        // Count() enumerates the sequence once for the log line and the List
                        // constructor enumerates it again, so a lazily produced sequence is
                        // evaluated twice.
                        logger.DebugFormat("featureValidationRules.Count:{0}.", featureValidationRules.Count());
                        validationRules = new List<IFeatureValidationRule>(featureValidationRules);
                    }
                    // The handler is attached to every rule now held, including the old rules when
                    // featureValidationRules is null. Calling Configure again with the same
                    // handler subscribes it again, so each Warning reaches it once per
                    // subscription.
                    if (validationRuleWarningHandler != null) {
                        foreach (IFeatureValidationRule rule in validationRules) {
                            rule.Warning += validationRuleWarningHandler;
                        }
                    }
                }, "Configure", logger);
        }
        
        /// <summary>
        /// Returns a new list, so adding or removing items does not change the license; the rule
        /// objects themselves are the same instances the license uses.
        /// </summary>
        public System.Collections.Generic.IList<IFeatureValidationRule> GetValidationRules() {
            List<IFeatureValidationRule> rules = null;
            MelmeLin.Common.Helpers.Do(
                delegate() {
                    rules = new List<IFeatureValidationRule>(validationRules);
                }, "GetValidationRules", logger);
            return rules;
        }
        
        /// <summary>
        /// Method to retrieve specific feature value from the license with type casting.
        /// </summary>
        /// <typeparam name="T">Type that the value will be cast to.</typeparam>
        /// <param name="featureName">Name of the feature to find in the license.</param>
        /// <returns>The first value of the certain type of the license feature, otherwise default(T).</returns>
        public T GetFeatureFirstOrDefaultValue<T>(string featureName) {
            // Stays default(T) when the feature is missing or its value cannot be converted, so 0
            // for int and null for reference types.
            T ret = default(T);
            MelmeLin.Common.Helpers.Do(
                delegate() {
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(featureName, "featureName");
                    logger.DebugFormat("featureName:'{0}'.", featureName);
                    // Only the first feature with an exactly matching, case-sensitive name is
                    // read; later duplicates are ignored here, and GetFeatureValues returns them
                    // all.
                    LicenseFeature licenseFeature = this.features.FirstOrDefault(f => f.Name == featureName);
                    if (licenseFeature != null) {
                        try {
                            // Convert.ChangeType turns, for example, a string Value "100000" with
                            // T of int into 100000; a value of "abc" throws FormatException, which
                            // is caught below, and 0 is returned.
                            ret = (T)Convert.ChangeType(licenseFeature.Value, typeof(T));
                        }
                        catch (Exception e) {
                            // A failed conversion is only logged as a warning, so from the return
                            // value alone a caller cannot tell a bad value from a missing feature.
                            logger.WarnFormat("featureName:'{0}', value '{1}' is not of type '{2}'.\n{3}", featureName, licenseFeature.Value, typeof(T), e.Message);
                        }
                    }
                }, "GetFeatureFirstOrDefaultValue", logger );
            return ret;
        }
        
        /// <summary>
        /// Method to retrieve specific feature values from the license with type casting.
        /// </summary>
        /// <typeparam name="T">Type that values will be cast to.</typeparam>
        /// <param name="featureName">Name of the feature to find in the license.</param>
        /// <returns>List of licnense feature values of provided type</returns>
        public System.Collections.Generic.IList<T> GetFeatureValues<T>(string featureName) {
            System.Collections.Generic.List<T> ret = new System.Collections.Generic.List<T>();
            MelmeLin.Common.Helpers.Do(
                delegate() {
                    SYRERIX.Common.Helpers.CheckNullOrEmpty(featureName, "featureName");
                    logger.DebugFormat("featureName:'{0}'.", featureName);
                    // Visits every feature with this exact name in list order and converts each
                    // value separately. A failed conversion is logged and skipped, so the result
                    // can be shorter than the number of matches: values "10", "x" and "20" read as
                    // int give [10, 20]. With no match the list is empty.
                    foreach (object value in this.features.Where(f => f.Name == featureName).Select(licenseFeature =>
                        licenseFeature.Value)) {
                        try {
                            T typedValue = (T)Convert.ChangeType(value, typeof(T));
                            ret.Add(typedValue);
                        }
                        catch (Exception e) {
                            logger.WarnFormat("featureName:'{0}', value '{1}' is not of type '{2}'.\n{3}", featureName, value, typeof(T), e.Message);
                        }
                    }
                }, "GetFeatureValues", logger );
            return ret;
        }
        
        /// <summary>
        /// Serializes license object.
        /// </summary>
        /// <returns></returns>
        public byte[] Serialize() {
            // XmlSerializer writes only public read/write members without XmlIgnore, so the rules,
            // Id, Body, ValidTo, InstallDate, IsValid and State are left out of the bytes.
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(MelmeLin.Admin.Interfaces.Licensing.License));
                ser.Serialize(stream, this);
                // The stream is rewound before reading so the copy starts at the first byte; the
                // array is sized to the full stream length.
                stream.Position = 0;
                byte[] array = new byte[stream.Length];
                stream.Read(array, 0, array.Length);
                return array;
            }
        }
        
        /// <summary>
        /// Deserialize license object.
        /// </summary>
        /// <param name="blob"></param>
        /// <returns></returns>
        public static License Deserialize(byte[] blob) {
            // Null or empty input gives null rather than an exception; malformed XML makes
            // XmlSerializer throw InvalidOperationException.
            if ((blob == null)
                        || (blob.Length == 0)) {
                return null;
            }
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
                // The blob is copied into a writable stream, which is rewound so the serializer
                // reads from the start.
                stream.Write(blob, 0, blob.Length);
                stream.Position = 0;
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(License));
                // Members not in the XML keep their constructor state: no rules, IsValid false,
                // ValidTo and InstallDate null.
                return (License)ser.Deserialize(stream);
            }
        }
    }
    
    /// <summary>
    /// Immutable payload for StateChanged that carries the new state and an optional message.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class LicenseEventArgs : System.EventArgs {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly LicenseState state;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly string message;
        
        /// <summary>
        /// The one-argument form leaves Message null.
        /// </summary>
        public LicenseEventArgs(LicenseState newState)
            : this(newState, null) {
        }
        
        public LicenseEventArgs(LicenseState newState, string message) {
            this.state = newState;
            this.message = message;
        }
        
        public string Message {
            get {
                return this.message;
            }
        }
        
        public LicenseState State {
            get {
                return this.state;
            }
        }
    }
    
    /// <summary>
    /// Exception class
    /// </summary>
    [Serializable()]
    public class LicenseException : System.ApplicationException {
        
        public LicenseException() {
        }
        
        public LicenseException(string message) : 
                base(message) {
        }
        
        public LicenseException(string message, System.Exception innerException) : 
                base(message, innerException) {
        }
        
        /// <summary>
        /// Lets formatters rebuild this [Serializable] exception; it has no fields of its own, so
        /// the base constructor restores all of its state.
        /// </summary>
        protected LicenseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
                base(info, context) {
        }

    }
    
    /// <summary>
    /// License feature is parameter which imposes restriction on application or feature of application(e.g. Cards=100000).
    /// </summary>
    [Serializable()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class LicenseFeature {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="Name")]
        private string _name;
        
        /// <summary>
        /// Holds a value of any type; License reads it back through Convert.ChangeType, so strings
        /// and numbers both work for numeric features.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="Value")]
        private object _value;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="Validation")]
        private MelmeLin.Admin.Interfaces.Licensing.Validation _validation;
        
        /// <summary>
        /// Leaves Name null without running its check. XmlSerializer assigns through the Name
        /// property, so the check does apply during License.Deserialize; the DataContract form
        /// writes _name directly and bypasses it.
        /// </summary>
        public LicenseFeature() {
        }
        
        /// <summary>
        /// Copy feature to new object
        /// </summary>
        /// <param name="feature">Another license feature.</param>
        public LicenseFeature(MelmeLin.Admin.Interfaces.Licensing.LicenseFeature feature) {
            // Value and Validation are copied as references, not cloned, so a mutable value
            // changed through one feature also shows in the copy.
            this.Name = feature.Name;
            this.Value = feature.Value;
            this.Validation = feature.Validation;
        }
        
        /// <summary>
        /// Creates a license feature.
        /// </summary>
        /// <param name="name">The name of the feature (e.g. "Port").</param>
        public LicenseFeature(string name) {
            // Goes through the Name setter, so the same null-or-empty check applies as for later
            // assignments.
            this.Name = name;
        }
        
        /// <summary>
        /// Creates a license feature.
        /// </summary>
        /// <param name="name">The name of the feature (e.g. "Port").</param>
        /// <param name="value">The value of the feature.</param>
        public LicenseFeature(string name, object value)
            : this(name) {
            this.Value = value;
        }
        
        /// <summary>
        /// Creates a license feature.
        /// </summary>
        /// <param name="name">The name of the feature (e.g. "Port").</param>
        /// <param name="value">The value of the feature.</param>
        public LicenseFeature(string name, object value, MelmeLin.Admin.Interfaces.Licensing.Validation validation)
            : this(name, value) {
            this.Validation = validation;
        }
        
        /// <summary>
        /// Gets or sets the name of a license feature or it's property (e.g. Cards).
        /// </summary>
        public string Name {
            get {
                return this._name;
            }
            set {
                // Runs on every assignment, including from the constructors, before the name is
                // stored.
                SYRERIX.Common.Helpers.CheckNullOrEmpty(value, "Name");
                this._name = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the value of a license feature (e.g. 100000).
        /// </summary>
        public object Value {
            get {
                return this._value;
            }
            set {
                this._value = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the license feature validation.
        /// </summary>
        public MelmeLin.Admin.Interfaces.Licensing.Validation Validation {
            get {
                return this._validation;
            }
            set {
                this._validation = value;
            }
        }
    }
    
    /// <summary>
    /// Application version representation
    /// </summary>
    [Serializable()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class LicenseVersion : ICloneable, IComparable {
        
        /// <summary>
        /// Each of the four parts holds -1 when unspecified; ToString prints such parts as "x" and
        /// CompareTo treats them as matching anything.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(LicenseVersion).Name);
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private int build;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private int major;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private int minor;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private int revision;

        /// <summary>
        /// With every part at -1, ToString gives "x.x.x.x" and CompareTo returns 0 against any
        /// version.
        /// </summary>
        public LicenseVersion() {
            this.build = -1;
            this.revision = -1;
            this.major = -1;
            this.minor = -1;
        }

        /// <summary>
        /// Create license version object from .NET Version class.
        /// </summary>
        /// <param name="version"></param>
        public LicenseVersion(System.Version version) {
            // System.Version reports -1 for a build or revision it was not given, so new
            // Version("3.6") becomes 3.6.x.x here.
            this.major = version.Major;
            this.minor = version.Minor;
            this.build = version.Build;
            this.revision = version.Revision;
        }

        /// <summary>
        /// Create license version object from string into format  X.X, X.X.X, X.X.X.X.
        /// </summary>
        /// <param name="version"></param>
        public LicenseVersion(string version) {
            // Build and revision are preset to -1 so that two- and three-part strings leave them
            // as wildcards.
            this.build = -1;
            this.revision = -1;
            if (version == null) {
                throw new System.ArgumentNullException("version");
            }
            char[] separator = new char[] {
                    '.'};
            string[] strArray = version.Split(separator);
            int length = strArray.Length;
            // Only two to four dot-separated parts are accepted: "3" or "1.2.3.4.5" throws
            // ArgumentException.
            if (length < 2 || length > 4) {
                throw new System.ArgumentException("Arg_VersionString");
            }
            // Only a lowercase "x" becomes -1; any other part goes through int.Parse in the
            // invariant culture, which throws FormatException for non-numbers. "3.x.1" gives major
            // 3, minor -1, build 1 and revision -1.
            this.major = ((strArray[0] == "x") ? -1 : int.Parse(strArray[0], System.Globalization.CultureInfo.InvariantCulture));
            this.minor = ((strArray[1] == "x") ? -1 : int.Parse(strArray[1], System.Globalization.CultureInfo.InvariantCulture));
            // From here on, length counts the parts left after major and minor and decides whether
            // build and revision are read.
            length -= 2;
            if (length > 0) {
                this.build = ((strArray[2] == "x") ? -1 : int.Parse(strArray[2], System.Globalization.CultureInfo.InvariantCulture));
                length--;
                if (length > 0) {
                    this.revision = ((strArray[3] == "x") ? -1 : int.Parse(strArray[3], System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Create license version object from parameters.
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        public LicenseVersion(int major, int minor) {
            // Build and revision stay -1, so this version compares equal to any version with the
            // same major and minor.
            this.build = -1;
            this.revision = -1;
            this.major = major;
            this.minor = minor;
            this.major = major;
        }

        /// <summary>
        /// Create license version object from parameters.
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="build"></param>
        public LicenseVersion(int major, int minor, int build) {
            // Revision stays -1 and acts as a wildcard; the four-argument form below overwrites
            // both presets.
            this.build = -1;
            this.revision = -1;
            this.major = major;
            this.minor = minor;
            this.build = build;
        }

        /// <summary>
        /// Create license version object from parameters.
        /// </summary>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="build"></param>
        /// <param name="revision"></param>
        public LicenseVersion(int major, int minor, int build, int revision) {
            this.build = -1;
            this.revision = -1;
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }

        /// <summary>
        /// Gets the major version.
        /// </summary>
        public int Major {
            get {
                return this.major;
            }
            set {
                this.major = value;
            }
        }

        /// <summary>
        /// Gets the minor version.
        /// </summary>
        public int Minor {
            get {
                return this.minor;
            }
            set {
                this.minor = value;
            }
        }

        /// <summary>
        /// Gets the build version.
        /// </summary>
        public int Build {
            get {
                return this.build;
            }
            set {
                this.build = value;
            }
        }

        /// <summary>
        /// Gets the revision version.
        /// </summary>
        public int Revision {
            get {
                return this.revision;
            }
            set {
                this.revision = value;
            }
        }

        /// <summary>
        /// Copies the four parts into a new, independent object; changing the clone does not affect
        /// this one.
        /// </summary>
        public object Clone() {
            LicenseVersion version1 = new LicenseVersion();
            version1.major = this.major;
            version1.minor = this.minor;
            version1.build = this.build;
            version1.revision = this.revision;
            return version1;
        }

        /// <summary>
        /// Compares two license version objects.
        /// </summary>
        /// <param name="version"></param>
        public int CompareTo(object version) {
            // Null counts as smaller than any version; any other non-LicenseVersion argument
            // throws ArgumentException.
            if (version == null) {
                return 1;
            }
            if (!(version is LicenseVersion)) {
                throw new System.ArgumentException("Arg_MustBeVersion");
            }
            LicenseVersion version1 = (LicenseVersion)version;
            if ((this.major < 0) || (version1.Major < 0)) {
                return 0;
            }
            if (this.major != version1.Major) {
                if (this.major > version1.Major) {
                    return 1;
                }
                return -1;
            }
            if ((this.minor < 0) || (version1.Minor < 0)) {
                return 0;
            }
            if (this.minor != version1.Minor) {
                if (this.minor > version1.Minor) {
                    return 1;
                }
                return -1;
            }
            if ((this.build < 0) || (version1.Build < 0)) {
                return 0;
            }
            if (this.build != version1.Build) {
                if (this.build > version1.Build) {
                    return 1;
                }
                return -1;
            }
            // Equal revisions, or a wildcard on either side, end as 0.
            if ((this.revision == version1.Revision) || (this.revision < 0) || (version1.Revision < 0)) {
                return 0;
            }
            if (this.revision > version1.Revision) {
                return 1;
            }
            return -1;
        }

        public override bool Equals(object obj) {
            if ((obj == null) || !(obj is LicenseVersion)) {
                return false;
            }
            LicenseVersion version = (MelmeLin.Admin.Interfaces.Licensing.LicenseVersion)obj;
            return (((((this.major == version.Major) && (this.minor == version.Minor)) && (this.build == version.Build)) && (this.revision == version.Revision)));
        }

        public override int GetHashCode() {
            int num = 0 | (this.major & 15) << 28;
            num |= (this.minor & 255) << 20;
            num |= (this.build & 255) << 12;
            return (num | this.revision & 4095);
        }

        /// <summary>
        /// The reference check makes two nulls equal; exactly one null is unequal; otherwise Equals
        /// decides.
        /// </summary>
        public static bool operator ==(LicenseVersion v1, LicenseVersion v2) {
            if ((object)v1 == (object)v2) {
                return true;
            }
            if (((object)v1 == null) || ((object)v2 == null)) {
                return false;
            }
            return v1.Equals(v2);
        }

        /// <summary>
        /// Swaps the operands and uses operator &lt;, so a null right-hand operand is rejected
        /// there with ArgumentNullException.
        /// </summary>
        public static bool operator >(LicenseVersion v1, LicenseVersion v2) {
            return (v2 < v1);
        }

        public static bool operator >=(LicenseVersion v1, LicenseVersion v2) {
            return (v2 <= v1);
        }

        public static bool operator !=(LicenseVersion v1, LicenseVersion v2) {
            return !(v1 == v2);
        }

        /// <summary>
        /// A null left operand throws; a null right operand makes CompareTo return 1, so v1 &lt;
        /// null is false.
        /// </summary>
        public static bool operator <(LicenseVersion v1, LicenseVersion v2) {
            if (v1 == null) {
                throw new System.ArgumentNullException("v1");
            }
            return (v1.CompareTo(v2) < 0);
        }

        public static bool operator <=(LicenseVersion v1, LicenseVersion v2) {
            if (v1 == null) {
                throw new System.ArgumentNullException("v1");
            }
            return (v1.CompareTo(v2) <= 0);
        }

        /// <summary>
        /// Converts license version to string format (e.g. 3.6.0.0).
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Any negative part is printed as "x", which gives strings that the string constructor
            // reads back; the default version prints "x.x.x.x" and new LicenseVersion(3, 6) prints
            // "3.6.x.x". If formatting throws, the error is logged and object.ToString's type name
            // is returned.
            try {
                logger.Debug("ToString() begin.");
                return string.Format("{0}.{1}.{2}.{3}", ((this.Major >= 0) ? this.Major.ToString() : "x"), ((this.Minor >= 0) ? this.Minor.ToString() : "x"), ((this.Build >= 0) ? this.Build.ToString() : "x"), ((this.Revision >= 0) ? this.Revision.ToString() : "x"));
            }
            catch (Exception e) {
                logger.Error(e);
                return base.ToString();
            }
            finally {
                logger.Debug("ToString() end.");
            }
        }

        /// <summary>
        /// Converts license version to string of given format.
        /// </summary>
        /// <param name="fieldCount"></param>
        /// <returns></returns>
        public string ToString(int fieldCount) {
            // Counts 0 to 2 always succeed and print the raw numbers, even -1. Count 3 needs build
            // to be other than -1 and count 4 also needs revision other than -1; any other count,
            // negative or above 4, throws ArgumentException. For 3.6.x.x, a count of 2 gives "3.6"
            // and a count of 3 throws.
            try {
                logger.Debug("ToString() begin.");
                logger.DebugFormat("fieldCount:{0}", fieldCount);
                switch (fieldCount) {
                    case 0:
                        return string.Empty;
                    case 1:
                        return this.major.ToString();
                    case 2:
                        return (this.major + "." + this.minor);
                }
                if (this.build == -1) {
                    throw new System.ArgumentException(string.Format("ArgumentOutOfRange_Bounds_Lower_Upper {0},{1}", "0", "2"), "fieldCount");
                }
                if (fieldCount == 3) {
                    return (this.major + "." + this.minor + "." + this.build);
                }
                if (this.revision == -1) {
                    throw new System.ArgumentException(string.Format("ArgumentOutOfRange_Bounds_Lower_Upper {0},{1}", "0", "3"), "fieldCount");
                }
                if (fieldCount == 4) {
                    return (this.major + "." + this.minor + "." + this.build + "." + this.revision);
                }
                throw new System.ArgumentException(string.Format("ArgumentOutOfRange_Bounds_Lower_Upper {0},{1}", "0", "4"), "fieldCount");
            }
            finally {
                logger.Debug("ToString() end.");
            }
        }
    }
    
    /// <summary>
    /// Immutable payload for rule Warning events, which Configure wires to a caller's handler; it
    /// carries the feature name and an integer limit.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ValidationRuleEventArgs : System.EventArgs {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly string featureName;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private readonly int maxFeatureValue;
        
        public string FeatureName {
            get {
                return featureName;
            }
        }
        
        public int MaxFeatureValue {
            get {
                return maxFeatureValue;
            }
        }
        
        public ValidationRuleEventArgs(string featureName, int maxFeatureValue) {
            this.featureName = featureName;
            this.maxFeatureValue = maxFeatureValue;
        }
    }
}

namespace MelmeLin.Admin.Interfaces.EntityFramework {
    using System.Linq;
    using System;
    using System.Linq.Expressions;
    using System.Collections.Generic;
    using System.Collections;
    using System.Data.Entity;
    using SYRERIX.Common.Host.Interfaces;
    using System.Data.SqlClient;
    using System.Data.Common;
    using System.Runtime.Serialization;
    using MelmeLin.Admin.Interfaces.Entities;
    using MelmeLin.Admin.Interfaces.Localization;
    
    
    /// <summary>
    /// Keeps the inner exception's message and the entities passed in; the array is stored as
    /// given, not copied.
    /// </summary>
    [Serializable()]
    public class CommonDbUpdateException : Exception {
        
        private readonly object[] _entities;
        
        public CommonDbUpdateException(Exception innerException, object[] entitites) : 
                base(innerException.Message, innerException) {
            this._entities = entitites;
        }
        
        /// <summary>
        /// Restores only base exception state, so Entities is null on a deserialized instance.
        /// </summary>
        public CommonDbUpdateException(SerializationInfo info, StreamingContext context) : 
                base(info, context) {
        }
        
        public object[] Entities {
            get {
                return _entities;
            }
        }
    }
    
    public static class DbContextFactory {
        
        /// <summary>
        /// Assembly-qualified type name; it is resolved only when a PostgreSQL context or
        /// connection is first requested.
        /// </summary>
        private const string POSTGRES_DB_CONTEXT_FACTORY = "MelmeLin.DatabaseManager.Postgres.PostgresDbContextFactory, MelmeLin.DatabaseManager.Postgres";
        
        private static readonly object __lock = new object();
        
        private static IDbContextFactory m_PostgresContextFactory = null;
        
        /// <summary>
        /// Created at most once per process, under a lock. Type.GetType with throwOnError true
        /// throws if the type cannot be loaded; nothing is cached in that case, so the next access
        /// tries again. The type needs a public parameterless constructor for
        /// Activator.CreateInstance.
        /// </summary>
        private static IDbContextFactory PostgresContextFactoryInstance {
            get {
                lock (__lock) {
                    if (m_PostgresContextFactory == null) {
                        m_PostgresContextFactory = ((IDbContextFactory)(Activator.CreateInstance(Type.GetType(POSTGRES_DB_CONTEXT_FACTORY, true))));
                    }
                    return m_PostgresContextFactory;
                }
            }
        }
        
        /// <summary>
        /// T must carry ModelNameAttribute itself, because inherited attributes are not searched;
        /// otherwise ArgumentException with a localized message naming T. The PostgreSQL path
        /// passes typeof(T) and ignores the attribute's values. The SQL Server path uses the
        /// attribute's ContextType when set, otherwise T, along with ModelName.
        /// </summary>
        public static T GetDbContext<T>(ContextDbType contextDbType, string connectionString, int commandTimeout) {
            // get entity metadata
            ModelNameAttribute customAttribute = ((ModelNameAttribute)(typeof(T).GetCustomAttributes(typeof(ModelNameAttribute), false).FirstOrDefault()));
            if ((customAttribute == null)) {
                throw new ArgumentException(string.Format(Messages.E_EAP_COMMON_UNKNOWN_DB_CONTEXT, typeof(T).Name));
            }
            // create database context for the database type
            if ((contextDbType == ContextDbType.PostgreSQL)) {
                return ((T)(PostgresContextFactoryInstance.GetDbContextInstance(connectionString, typeof(T), commandTimeout)));
            }
            // The double cast through object is needed because the returned instance is not
            // statically a T; a ContextType that is not assignable to T fails here with
            // InvalidCastException.
            return ((T)(object)(MelmeLin.Admin.Interfaces.Entities.DbContextBase.GetDbContextInstance(connectionString, ((customAttribute.ContextType != null) 
                            ? customAttribute.ContextType
                            : typeof(T)), customAttribute.ModelName, commandTimeout)));
        }
        
        /// <summary>
        /// The SqlConnection is created but not opened; the caller owns it and must dispose it.
        /// </summary>
        public static DbConnection GetDbConnection(ContextDbType contextDbType, string connectionString) {
            if ((contextDbType == ContextDbType.PostgreSQL)) {
                return PostgresContextFactoryInstance.GetDbConnection(connectionString);
            }
            return new SqlConnection(connectionString);
        }
        
        /// <summary>
        /// unboundComponent is used only on the SQL Server path, and only for the error number
        /// mapped to the deadlock message.
        /// </summary>
        public static bool TryParseDbExceptionMessage(ContextDbType contextDbType, IComponentWithEvents unboundComponent, Exception ex, out string message) {
            if ((contextDbType == ContextDbType.PostgreSQL)) {
                return PostgresContextFactoryInstance.TryParseDbExceptionMessage(ex, out message);
            }
            return TryParseSqlExceptionMessage(unboundComponent, ex, out message);
        }
        
        private static bool TryParseSqlExceptionMessage(IComponentWithEvents unboundComponent, Exception ex, out string message) {
            SqlException exception = null;
            message = null;
            // Walks the InnerException chain and stops at the outermost SqlException, so a
            // wrapping exception such as a DbUpdateException still gets mapped.
            while (((ex != null) 
                        && (exception == null))) {
                exception = (ex as SqlException);
                ex = ex.InnerException;
            }
            if ((exception != null)) {
                // Each recognised error Number gets one localized message; an unrecognised number,
                // or a chain with no SqlException, leaves message null and the method returns
                // false.
                if (((exception.Number == -1) 
                            || ((exception.Number == 2) 
                            || ((exception.Number == 53) 
                            || (exception.Number == 233))))) {
                    message = Messages.E_EAP_IM_NETWORK_ADDRESS_NOT_FOUND;
                }
                else {
                    if ((exception.Number == 1205)) {
                        message = Messages.E_EAP_IM_DATABASE_DEADLOCK;
                        // This case also reports the original exception through FireError, so
                        // unboundComponent must be non-null whenever this number can occur.
                        unboundComponent.FireError(exception);
                    }
                    else {
                        if ((exception.Number == 4060)) {
                            message = Messages.E_EAP_IM_INVALID_DATABASE;
                        }
                        else {
                            if ((exception.Number == 17142)) {
                                message = Messages.E_EAP_IM_DATABASE_IS_PAUSED;
                            }
                            else {
                                if (((exception.Number == 18456) 
                                            || (exception.Number == 18452))) {
                                    message = Messages.E_EAP_IM_LOGIN_FAILED;
                                }
                                else {
                                    if ((exception.Number == 10054)) {
                                        message = Messages.E_EAP_IM_CONNECTION_REFUSED;
                                    }
                                    else {
                                        message = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // True only when a message was set: a SqlException with Number 4060 nested one level
            // down yields E_EAP_IM_INVALID_DATABASE and true, while Number 547 yields null and
            // false.
            return !string.IsNullOrEmpty(message);
        }
    }
    
    /// <summary>
    /// Passes the fixed name "MsSql" to ScriptProviderBase and adds no behaviour of its own.
    /// </summary>
    public class DefaultScriptProvider : ScriptProviderBase {
        
        public DefaultScriptProvider() : 
                base("MsSql") {
        }
    }
    
    /// <summary>
    /// Adapter that exposes an Entity Framework DbSet through the IDbSet&lt;T&gt; interface so
    /// callers do not depend on DbSet directly.
    /// </summary>
    public class NativeDbSet<T> : EntityFramework.IDbSet<T> where T : class {
        
        private DbSet<T> _dbSet;
        
        /// <summary>
        /// The IQueryable members forward to the wrapped set, so LINQ composed on this wrapper is
        /// translated by Entity Framework's provider and runs in the database.
        /// </summary>
        public Type ElementType {
            get {
                return ((IQueryable)(_dbSet)).ElementType;
            }
        }
        
        public Expression Expression {
            get {
                return ((IQueryable)(_dbSet)).Expression;
            }
        }
        
        public IQueryProvider Provider {
            get {
                return ((IQueryable)(_dbSet)).Provider;
            }
        }
        
        public NativeDbSet(DbSet<T> dbSet) {
            _dbSet = dbSet;
        }
        
        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor and returns a plain
        /// object: unlike DbSet.Create, no proxy is made and the entity is neither tracked nor
        /// added.
        /// </summary>
        public T Create() {
            return Activator.CreateInstance<T>();
        }
        
        /// <summary>
        /// Marks the entity Added; it is inserted when the owning context saves changes.
        /// </summary>
        public T Add(T entity) {
            return _dbSet.Add(entity);
        }
        
        public void AddRange(IEnumerable<T> entities) {
            _dbSet.AddRange(entities);
        }
        
        /// <summary>
        /// Tracks the entity as Unchanged, so only later edits to it are saved.
        /// </summary>
        public T Attach(T entity) {
            return _dbSet.Attach(entity);
        }
        
        /// <summary>
        /// Every enumeration runs the query against the database again rather than reading a cached
        /// result.
        /// </summary>
        public IEnumerator<T> GetEnumerator() {
            return _dbSet.AsEnumerable().GetEnumerator();
        }
        
        /// <summary>
        /// Marks the entity Deleted; Entity Framework requires it to be tracked by the same
        /// context.
        /// </summary>
        public T Remove(T entity) {
            return _dbSet.Remove(entity);
        }
        
        public void RemoveRange(IEnumerable<T> entities) {
            _dbSet.RemoveRange(entities);
        }

        /// <summary>
        /// Returned entities are not tracked, so changes made to them are not saved.
        /// </summary>
        public IQueryable<T> AsNoTracking() {
            return _dbSet.AsNoTracking();
        }

        /// <summary>
        /// Eagerly loads the navigation path named by the string, for example "Orders.Lines", with
        /// the main query.
        /// </summary>
        public IQueryable<T> Include(string path) {
            return _dbSet.Include(path);
        }

        /// <summary>
        /// Non-generic enumeration also runs the query against the database on each call.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            return _dbSet.AsEnumerable().GetEnumerator();
        }
    }
}

#pragma warning restore 1591
