/*
 * Builds service descriptions from a list of types by invoking each type's public parameterless
 * constructor and casting the object to IAppletServiceDescription. The resulting array has the
 * type of IAppletDescription.AvailableServices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Aladdin.Logging;

/*Определяет 'сервис' на основе аплета. */

namespace Aladdin.CAPI
{
 [DebugAspect]
 public class CAppletServiceCreator
  {
   private static log4net.ILog m_log;
   public static IAppletServiceDescription[] CreateAvailables(params Type[] serviceTypes)
    {
       List<IAppletServiceDescription> services = new List<IAppletServiceDescription>();
       foreach (Type serviceType in serviceTypes)
        {
         try
          {
           // Type.EmptyTypes matches only a public constructor with no parameters. A type without
           // one is logged as a warning and left out.
           ConstructorInfo zeroParamsCtor = serviceType.GetConstructor(Type.EmptyTypes);
           if (zeroParamsCtor != null)
            {
             IAppletServiceDescription service = (IAppletServiceDescription)zeroParamsCtor.Invoke(null);
             services.Add(service);
            }
           else m_log.WarnFormat("Service {0} was not created: default ctor not defined", serviceType.Name);
          }
         catch (Exception ex)
          {
           // A throwing constructor, a failed cast or a null entry is logged and skipped. The
           // result can therefore be shorter than the input, but it keeps input order.
           m_log.Error("Сервис не был создан", ex);
          }
        }
       return services.ToArray();
    }
   /// <summary>
   /// Runs before the class is first used, so m_log is set before CreateAvailables logs anything.
   /// </summary>
   static CAppletServiceCreator()
    {
      m_log = log4net.LogManager.GetLogger("ServicesLogging");
    }
   }
 }
