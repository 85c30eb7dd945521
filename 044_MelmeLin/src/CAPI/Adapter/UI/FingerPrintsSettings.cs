/*
 * Carries the options passed to the fingerprint forms: finger limit, image quality, FAR level,
 * timeout, readers and an image save path, with the timeout defaulting to 100000.
 */
using System.Collections.Generic;
using System.Linq;
using MelmeLin.Common.Bio;

namespace MelmeLin.CAPI.Adapter.UI
{
    public class FingerPrintsSettings
    {
        public FingerPrintsSettings()
        {
            EnrollTimeout = 100000;
        }
        public int MaxFingers { get; set; }
        public int ImageQuality { get; set; }
        public FarLevel FarLevel { get; set; }
        public int EnrollTimeout { get; set; }
        public IFingerPrintReader[] Readers { get; set; }
        public string SaveImagePath { get; set; }
        public override string ToString()
        {
            var properties = new Dictionary<string, string> {
                { "MaxFingers", MaxFingers.ToString() },
                { "ImageQuality", ImageQuality.ToString() },
                { "FarLevel", FarLevel.ToString() },
                { "EnrollTimeout", EnrollTimeout.ToString() },
                { "Readers", Readers == null ? "NULL" : string.Join(", ", Readers.Select(r => r == null ? "NULL" : r.ToString()))}};
            // Produces entries such as [MaxFingers]="2" joined by commas; a null Readers array, or
            // a null reader inside it, prints as NULL.
            return string.Join(",", properties.Select(d => string.Format("[{0}]=\"{1}\"", d.Key, d.Value)));
        }
    }
}
