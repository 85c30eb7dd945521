/*
 * Declares a rule that checks an actual value against a set of license features, raising Warning
 * events.
 */
using System;
using System.Collections.Generic;

namespace MelmeLin.Admin.Interfaces.Licensing
{
    public interface IFeatureValidationRule
    {
        string FeatureName { get;  }
        bool Validate(IEnumerable<LicenseFeature> context, object actual);
        event EventHandler<ValidationRuleEventArgs> Warning;
    }
}
