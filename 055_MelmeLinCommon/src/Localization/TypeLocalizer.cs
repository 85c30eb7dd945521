/*
 * Fills string fields or properties of an object with localized text, naming each target member
 * through a lambda such as () => obj.Title. Each member's resource key combines the declared type
 * name, an instance code and the member name. The value is looked up and written by reflection
 * when it is non-empty. LocalizeCopy clones or creates an object and runs the same in-place pass
 * on it.
 */
namespace MelmeLin.Common.Localization
{
    using System.Linq.Expressions;
    using Linq = System.Linq.Expressions;
    using System;
    using System.Reflection;

    public class TypeLocalizer
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TypeLocalizer).Name);

        /// <param name="instanceCode">
        /// Pass null to use default instance.
        /// </param>
        public static void LocalizeInplace<T>(T instance, string instanceCode, params Expression<Func<string>>[] expressions) where T : class
        {
            if (expressions.Length == 0 || instance == null)
            {
                return;
            }

            // This is the compile-time type, not the runtime type, so a subclass passed as its
            // base class uses the base name in keys.
            Type instanceType = typeof(T);

            foreach (var expr in expressions)
            {
                try
                {
                    if (expr == null)
                    {
                        continue;
                    }

                    // A body that is not a member access leaves this null, so the next line throws
                    // and the catch below handles it.
                    var memberExpr = expr.Body as MemberExpression;

                    string memberName = memberExpr.Member.Name;

                    // For T = Customer, code "Main" and member Title the key is
                    // "Customer_Main_Title"; a null code gives "Customer__Title".
                    string resourceKey = string.Format("{0}_{1}_{2}", instanceType.Name, instanceCode, memberName);

                    string resourceValue = SYRERIX.Common.LocaleMessages.GlobalInstance.GetString(instanceType, resourceKey);

                    // A missing or empty resource leaves the member's current value untouched.
                    if (string.IsNullOrEmpty(resourceValue))
                    {
                        continue;
                    }// if (string.IsNullOrEmpty(resourceValue))

                    if (memberExpr.Member is FieldInfo)
                    {
                        (memberExpr.Member as FieldInfo).SetValue(instance, resourceValue);   
                    } // if (memberExpr.Member is FieldInfo)
                    else if (memberExpr.Member is PropertyInfo)
                    {
                        (memberExpr.Member as PropertyInfo).SetValue(instance, resourceValue, null);
                    } // else if (memberExpr.Member is PropertyInfo)
                    else
                    {
                        logger.ErrorFormat("Unsupported member type! It is not FieldInfo nor PropertyInfo, but {0}", 
                                           (memberExpr.Member == null) ? "NULL" : memberExpr.Member.GetType().Name);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    logger.Warn("Expression localization failed with exception:", ex);
                    // Rethrowing stops the loop, so later expressions are skipped while earlier
                    // assignments stay applied.
                    throw new EAPLocaleException(
                        EAPLocaleException.E_EAP_TYPELOCALIZER_ERROR1,
                        ex,
                        expr);
                }

            } // foreach (var expr in expressions)
        }

        public static T LocalizeCopy<T>(T instance, string instanceCode, params Expression<Func<string>>[] expressions) where T : class, new()
        {
            // The result starts as a shallow copy of instance, or from a new default T when
            // instance is null.
            T t = (instance == null)
                ? new T()
                : (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, null);

            // The lambdas only supply member metadata, so values land on the copy t, not on
            // whatever object the lambdas captured.
            LocalizeInplace(t, instanceCode, expressions);

            return t;
        }
    }
}
