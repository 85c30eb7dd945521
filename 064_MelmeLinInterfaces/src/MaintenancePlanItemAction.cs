/*
 * Abstract base for one maintenance plan item action. Init must run first: it stores the plan
 * Guid, plan item, command context and parameters, takes the logger from the maintenance manager
 * component, then calls the DoInitParameters hook. Execute wraps the subclass's DoExecute in an
 * ActionReport and stamps start and end times. It skips the work when the plan is cancelled and
 * turns an exception into one fatal report item instead of rethrowing. The helpers read typed
 * parameters from XML or a dictionary.
 */
using System;
using System.Xml.Linq;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Maintenance;
using MelmeLin.Admin.Interfaces.Maintenance.Parameters;
using MelmeLin.Common;
using SYRERIX.Common;
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Interfaces;
using SYRERIX.Common.UI;
using Helpers = MelmeLin.Common.Helpers;

namespace MelmeLin.Interfaces
{
	public abstract class MaintenancePlanItemAction:IMaintenancePlanItemAction
	{
		public virtual void Validate(MaintenancePlanParameters parameters) { }

		/// <summary>
		/// A missing element, a failed conversion or a null parameters element all yield
		/// defaultValue because every exception is swallowed; for bool, "1" and "0" first become
		/// "true" and "false", e.g. &lt;Enabled&gt;1&lt;/Enabled&gt; gives true.
		/// </summary>
		protected T GetParameter<T>(XElement parameters, string elementName, T defaultValue)
		{
			T tmpResult = defaultValue;
			try
			{
				if (parameters.Element(elementName) != null)
				{
					IConvertible objVal = parameters.Element(elementName).Value;
					if (objVal.ToString().Equals("0") && (typeof(T) == typeof(bool)))
						objVal = "false";
					if (objVal.ToString().Equals("1") && (typeof(T) == typeof(bool)))
						objVal = "true";
					tmpResult = (T)objVal.ToType(typeof(T), null);
				}
			}
			catch (Exception){}
			return tmpResult;
		}

		public void Init(Guid maintenancePlanGuid, MaintenancePlanItem mpi, ICommandContext context, MaintenancePlanParameters parameters)
		{
			_maintenancePlanGuid = maintenancePlanGuid;
			_mpi = mpi;
			_context = context;
			// Casts the maintenance manager component to UnboundComponentWithEvents to borrow its
			// logger; Execute writes to this logger, so Init must run before Execute.
			_logger = ((UnboundComponentWithEvents)Context.GetComponent<IMaintenanceManager>()).Logger;
			_parameters = parameters;
		    DoInitParameters();
		}

		protected virtual void DoInitParameters() { }

		protected MaintenancePlanParameters Parameters
		{
			get { return _parameters; }
		}

		protected MaintenancePlanItem MaintenancePlanItem
		{
			get { return _mpi; }
		}

		protected ICommandContext Context
		{
			get { return _context; }
		}

		public bool IsCanceled
		{
			get
			{
				// Queried on every read, so a cancellation made after Init is still seen.
				return _context.GetComponent<IMaintenanceManager>()
						.IsCanceled(_maintenancePlanGuid);
			}
		}

		private Guid _maintenancePlanGuid;

		private MaintenancePlanItem _mpi;

		private ICommandContext _context;

		protected log4net.ILog _logger;

		protected MaintenancePlanParameters _parameters;

		protected abstract void DoExecute(ActionReport actionReport);

		public ActionReport Execute()
		{
			ActionReport ar = new ActionReport();
			try
			{
				var operation = MaintenancePlanItem.MaintenanceOperation;
				ar.Name = operation.Description;

                ar.StartDate = DateTime.UtcNow;
				// A cancelled item still returns a report with its name and times but no work
				// done.
				if (!IsCanceled)
				{
					_logger.DebugFormat("Starting execute action {0}.", ar.Name);
					DoExecute(ar);
				}
				else
				{
					_logger.DebugFormat("Action {0} is cancelled.", ar.Name);
				}
			}
			catch (Exception ex)
			{
				_logger.Error("Error during executing action.", ex);
				// The caller always receives a report rather than an exception; StartDate stays at
				// its default if the failure happened before it was set.
				ar.FatalErrorCount++;
				ar.ReportItems.Add(new ActionReportItem()
				{
					Category = ReportItemCategory.Fatal,
					Action = Localization.Messages.E_EAP_MP_PLAN_FAILED,
					Exception = ExceptionHelper.GetExceptionMessage(ex)
				});
			}
			finally
			{
                // In finally, so the end time is stamped after success, cancellation and failure
                // alike.
                ar.EndDate = DateTime.UtcNow;
			}
			return ar;
		}

		protected virtual string Category
		{
			get { return EventCategoriesMap.BUSINESS_LOGIC; }
		}

        protected T GetValue<T>(string paramKey, XmlSerializableDictionary<string, object> parameters)
        {
            Helpers.CheckNull(paramKey, "paramKey");

            if (!parameters.ContainsKey(paramKey))
            {
                throw new EAPLocaleException(EAPLocaleException.E_EAP_MAINT_PLAN_PARAMETER_NOT_FOUND,
                                                  new object[] { paramKey });
            }

            if (parameters[paramKey] == null)
            {
                throw new EAPLocaleException(EAPLocaleException.E_EAP_MAINT_PLAN_PARAMETER_IS_EMPTY,
                                                  new object[] { paramKey });
            }

            var type = typeof (T);

            // An exact type match by full name returns the stored object as is; otherwise a
            // TypeDescriptor converter for T converts it, e.g. the string "30" with T as int gives
            // 30.
            if (parameters[paramKey].GetType().FullName.Equals(type.FullName))
            {
                return (T) parameters[paramKey];
            }

            var cvrtr = System.ComponentModel.TypeDescriptor.GetConverter(type);

            return (T)cvrtr.ConvertFrom(parameters[paramKey]);
        }

        protected T GetNullableValue<T>(string paramKey, XmlSerializableDictionary<string, object> parameters)
        {
            Helpers.CheckNull(paramKey, "paramKey");

            // Unlike GetValue, a missing or null entry returns default(T) instead of throwing.
            if (!parameters.ContainsKey(paramKey))
            {
                return default(T);
            }

            if (parameters[paramKey] == null)
            {
                return default(T);
            }

            var type = typeof(T);

            if (parameters[paramKey].GetType().FullName.Equals(type.FullName))
            {
                return (T)parameters[paramKey];
            }

            var cvrtr = System.ComponentModel.TypeDescriptor.GetConverter(type);

            return (T)cvrtr.ConvertFrom(parameters[paramKey]);
        }
	}
}
