/*
 * Two license rules that check an actual value against named features of a license. Both return
 * false instead of throwing when anything fails, because Validate catches and logs every
 * exception. EqualValidationRule looks for the value among comma-separated lists.
 * GreaterOrEqualValidationRule treats the feature as a numeric ceiling that a matching Grace
 * feature can raise, and reports reaching the ceiling through its Warning event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MelmeLin.Common;
using log4net;

namespace MelmeLin.Admin.Interfaces.Licensing
{
  [DataContract]
  public class EqualValidationRule : IFeatureValidationRule
  {
    private static readonly ILog _log =
      LogManager.GetLogger(typeof(EqualValidationRule).Name);

    /// <summary>
    /// Subscribers are kept in _warning rather than in a plain delegate field, and OnWarning raises
    /// to them.
    /// </summary>
    public event EventHandler<ValidationRuleEventArgs> Warning
    {
      add { _warning.Add(value); }
      remove { _warning.Remove(value); }
    }

    protected virtual void OnWarning(ValidationRuleEventArgs e)
    {
      _warning.Raise(this, e);
    }

    /// <summary>
    /// Имя функциональности
    /// </summary>
    public string FeatureName { get; set; }

    /// <summary>
    /// Проверка, что значения из списка для характеристики FeatureName равно передаваемому значению
    /// </summary>
    public bool Validate(IEnumerable<LicenseFeature> context, object actual)
    {
      _log.Debug("Validate() begin.");
      _log.DebugFormat("actual:{0}", actual);

      bool validationResult = false;

      // Every feature with this name counts, not just the first one.
      List<LicenseFeature> features = context.Where(feature => feature.Name == FeatureName).ToList();

      _log.DebugFormat("features.Count:{0}", features.Count);

      try
      {
        var actualValue = actual.ToString();
        var valueList = new List<string>();
        foreach (LicenseFeature feature in features)
        {
          var value = feature.Value.ToString();
          // Each value is split on commas without trimming. A feature valued "A,B" matches actual
          // "B", while "A, B" yields " B" and does not.
          valueList.AddRange(value.Split(','));
        }
        validationResult = valueList.Any(s => s == actualValue);
      }
      catch (Exception ex)
      {
        // Any failure, such as a null actual or a null feature value, is logged and makes the rule
        // fail.
        _log.Error(ex);
        validationResult = false;
      }
      finally
      {
        _log.Debug("Validate() end.");
      }

      _log.DebugFormat("validationResult:{0}", validationResult);

      return validationResult;
    }

    private readonly FastSmartWeakEvent<EventHandler<ValidationRuleEventArgs>> _warning = new FastSmartWeakEvent<EventHandler<ValidationRuleEventArgs>>();
  }

  [DataContract]
  public class GreaterOrEqualValidationRule : IFeatureValidationRule
  {
    private static readonly ILog _log =
      LogManager.GetLogger(typeof(GreaterOrEqualValidationRule).Name);

    public event EventHandler<ValidationRuleEventArgs> Warning
    {
      add { _warning.Add(value); }
      remove { _warning.Remove(value); }
    }

    protected virtual void OnWarning(ValidationRuleEventArgs e)
    {
      _warning.Raise(this, e);
    }

    /// <summary>
    /// Имя функциональности
    /// </summary>
    public string FeatureName { get; set; }

    /// <summary>
    /// Проверка, что значение из списка для характеристики FeatureName больше или равно заданному числу
    /// </summary>
    public bool Validate(IEnumerable<LicenseFeature> context, object actual)
    {
      _log.Debug("Validate() begin.");
      _log.DebugFormat("actual:{0}", actual);

      bool validationResult = false;

      // Only the first feature with this name is used, and if there is none the result stays
      // false.
      LicenseFeature maxFeatureValue = context.FirstOrDefault(feature => feature.Name == FeatureName);
      _log.InfoFormat("maxFeatureValue:{0}", maxFeatureValue);

      // The grace feature is optional and is found by prefixing "Grace" to FeatureName. Its value
      // is added to the limit.
      LicenseFeature additionalFeature = context.FirstOrDefault(feature => feature.Name == "Grace"+FeatureName);
      _log.InfoFormat("additionalFeature:{0}", additionalFeature);

      try
      {
        if (maxFeatureValue != null)
        {
          // actual must be a boxed int. Any other type throws, and the caught exception turns the
          // result to false.
          int val = (int)actual;
          _log.DebugFormat("maxFeature.Value:{0}", maxFeatureValue.Value);
          int maxVal = int.Parse(maxFeatureValue.Value.ToString());
          int additVal = 0;
          if (additionalFeature != null)
          {
            _log.DebugFormat("additionalFeature.Value:{0}", additionalFeature.Value);
            additVal = int.Parse(additionalFeature.Value.ToString());
          }
          // The check passes while the actual value does not exceed limit plus grace. With limit
          // 10 and grace 2, a value of 9 passes quietly, 10 to 12 pass but raise Warning, and 13
          // fails.
          validationResult = val <= (maxVal + additVal);

          if (validationResult)
          {
            if (maxVal <= val)
            {
              _log.WarnFormat(
                "The {0} feature limit has been reached - {1}.",
                FeatureName, maxVal);

              OnWarning(
                new ValidationRuleEventArgs(
                  FeatureName,
                  maxVal));
            }
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
        validationResult = false;
      }
      finally
      {
        _log.Debug("Validate() end.");
      }

      _log.DebugFormat("validationResult:{0}", validationResult);

      return validationResult;
    }

    private readonly FastSmartWeakEvent<EventHandler<ValidationRuleEventArgs>> _warning = new FastSmartWeakEvent<EventHandler<ValidationRuleEventArgs>>();
  }
}
