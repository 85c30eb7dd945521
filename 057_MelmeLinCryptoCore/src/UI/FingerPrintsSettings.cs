/*
 * Holds the fingerprint options that callers set and that BioFormFactory passes on to the adapter
 * layer through ToInternalSettings. ToString renders the options as text for display or logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Common.Bio;
using CAPIAdapter = MelmeLin.CAPI.Adapter.UI;

namespace MelmeLin.CryptoCore.UI
{
    public class FingerPrintsSettings
    {
        public FingerPrintsSettings()
        {
            // EnrollTimeout is the only option that gets a default. The rest start at their type
            // defaults: 0, the zero enum value, or null.
            this.EnrollTimeout = 100000;
        }

        public Int32 MaxFingers { get; set; }
        public Int32 ImageQuality { get; set; }
        public FarLevel FarLevel { get; set; }
        public Int32 EnrollTimeout { get; set; }
        public IFingerPrintReader[] Readers { get; set; }
        public String SaveImagePath { get; set; }

        public override string ToString()
        {
            var dict = new Dictionary<String, String>();
            dict.Add("MaxFingers", MaxFingers.ToString());
            dict.Add("ImageQuality", ImageQuality.ToString());
            dict.Add("FarLevel", FarLevel.ToString());
            dict.Add("EnrollTimeout", EnrollTimeout.ToString());
            // A null array and a null element both print as NULL. Elements are joined with a comma
            // and a space, for example "r1, NULL".
            dict.Add("Readers", Readers == null ? "NULL" : String.Join(", ", Readers.Select(r => r == null ? "NULL" : r.ToString())));

            // Each pair becomes [Key]="Value" and the pairs are joined with a bare comma.
            // MaxFingers 2 and ImageQuality 50, for example, produce
            // [MaxFingers]="2",[ImageQuality]="50",… SaveImagePath does not appear in this text.
            return String.Join(",", dict.Select(d => String.Format("[{0}]=\"{1}\"", d.Key, d.Value)));
        }

        internal CAPIAdapter.FingerPrintsSettings ToInternalSettings()
        {
            // Copies every option field by field. Readers is assigned by reference, so the adapter
            // settings share the caller's array.
            return new CAPIAdapter.FingerPrintsSettings()
            {
                EnrollTimeout = EnrollTimeout,
                FarLevel = FarLevel,
                ImageQuality = ImageQuality,
                MaxFingers = MaxFingers,
                Readers = Readers,
                SaveImagePath = SaveImagePath,
            };
        }
    }
}
