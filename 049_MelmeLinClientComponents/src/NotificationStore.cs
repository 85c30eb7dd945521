/*
 * Keeps an in-memory list of Notification objects and mirrors it to an XML file. The file's folder
 * comes from the host config's NotificationStorePath, with a per-instance subfolder for any
 * instance not named Default. The constructor fixes the file path and creates its folder; OnStart
 * loads the list from that file, first moving a same-named file from the assembly's folder into
 * place when needed; OnStop and OnShutdown write it back. Each add or remove changes the list
 * under a lock on the list and saves at once through a ReliableFileSaver built around
 * SerializeNotificationsToFile. Load failures go to the event log through IDispatcher, and save
 * failures go to FireError instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelmeLin.Common;
using MelmeLin.Common.Interfaces;
using MelmeLin.Transport;
using SYRERIX.Common;
using SYRERIX.Common.Host;
using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Client.Interfaces;
using SYRERIX.Common.Tracing;
using SYRERIX.Common.UI;
using System.Xml.Serialization;
using System.Diagnostics;
using Localization = MelmeLin.Client.NotificationStore.Localization;

namespace MelmeLin.Client.Components
{
    /// <summary>
    /// Public members lock on m_Notifications, so a read, or a change plus the save that follows
    /// it, happens as one step for other threads using the same lock.
    /// </summary>
    [Trace]
    public class NotificationStore : UnboundComponentWithEvents, INotificationStore
    {
        #region Private fields

        public static string c_Name;
        /// <summary>
        /// Full path of the XML file, fixed in the constructor; every load, move and save uses it.
        /// </summary>
        private readonly string store_original;
        /// <summary>
        /// Built in the constructor around SerializeNotificationsToFile; Save passes it
        /// store_original.
        /// </summary>
        private readonly ReliableFileSaver _fileSaver;
        private readonly ICommandContext _context;
        /// <summary>
        /// Serves as both the data and the lock object; DeserializeNotificationsFromStore replaces
        /// the instance with the one read from disk.
        /// </summary>
        private List<Notification> m_Notifications;
        #endregion Private fields

        #region INotificationStore Members

        public override void OnStart()
        {
            StartImpl();
        }

        public override void OnStop()
        {
            InternalStop();
        }

        /// <summary>
        /// Skips the save when Status is already STOPPED, so a shutdown after OnStop does not write
        /// the file a second time.
        /// </summary>
        public override void OnShutdown()
        {
            if (Status != EComponentStatus.STOPPED)
            {
                InternalStop();
            }
        }

        private void InternalStop()
        {
            {
                // Passes true because no caller lock is held here, unlike on the add and remove
                // paths.
                Save(true);
            }
        }

        private void StartImpl()
        {
            // Exceptions stop here: start goes on with the list as it stands and an Error entry in
            // the event log carrying the localized message.
            try
            {
                LoadNotificationsFromStore();
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to load notifications from store", ex);

                string errorToWrite = string.Format(Localization.Messages.NOTIFICATION_LOADING_FAILED,
                                                ExceptionHelper.GetExceptionMessage(ex));
                var dispatcher = _context.GetComponent<IDispatcher>();
                dispatcher.AddRecordToEventlog(EventLogEntryType.Error,
                    errorToWrite);
            }
        }

        /// <summary>
        /// Load notifications
        /// </summary>
        private void LoadNotificationsFromStore()
        {
            var saveFileName = this.store_original;
            // Clearing first means that when neither file exists the store starts empty, with no
            // event log entry.
            m_Notifications.Clear();
            if (File.Exists(saveFileName))
            {
                Logger.DebugFormat("File '{0}' exist", saveFileName);
                DeserializeNotificationsFromStore();
            }
            else
            {
                Logger.DebugFormat("File '{0}' does not exist", saveFileName);
                //получить имя old
                var oldLocation = BuildFileName(ExecutingAssemblyPath, "NotificationStore.xml");

                // Looks for a file of the same name next to the executing assembly, using the same
                // instance subfolder rule; for instance Node2 that is the assembly folder plus
                // Node2\NotificationStore.xml.
                try
                {
                    Logger.DebugFormat("Lets look old file location '{0}'", oldLocation);
                    if (File.Exists(oldLocation))
                    {
                        Logger.DebugFormat("File {0} exist. Lets try MOVE in new directory", oldLocation);
                        lock (m_Notifications)
                        {
                            // A failed move is only logged; the deserialize below still reads
                            // store_original, and if that file is absent the outer catch records
                            // the restore as failed.
                            try
                            {
                                File.Move(oldLocation, store_original);
                                Logger.DebugFormat("File '{0}' successfully moved to '{1}'", oldLocation, store_original);
                            }
                            catch(Exception moveExc)
                            {
                                Logger.ErrorFormat("Moving the file '{0}' to '{1}' failed: '{2}'",
                                    oldLocation,
                                    store_original,
                                    ExceptionHelper.GetExceptionMessage(moveExc)
                                    );
                            }
                        }
                        DeserializeNotificationsFromStore();

                        var dispatcher = _context.GetComponent<IDispatcher>();
                        // This Warning entry is written only after the moved file has been read
                        // back without an exception.
                        dispatcher.AddRecordToEventlog(EventLogEntryType.Warning,
                            string.Format(Localization.Messages.NOTIFICATION_OLD_DIRECTORY_RESTORE_SUCCESS, oldLocation));
                    }
                }
                catch(Exception ex)
                {
                    Logger.Error("NotificationStore restoring failed", ex);

                    var dispatcher = _context.GetComponent<IDispatcher>();
                    dispatcher.AddRecordToEventlog(EventLogEntryType.Warning,
                        string.Format(Localization.Messages.NOTIFICATION_OLD_DIRECTORY_RESTORE_FAILED, oldLocation,
                        ExceptionHelper.GetExceptionMessage(ex)));
                }
   
            }
        }

        /// <summary>
        /// Десериализация оповещений из файла
        /// </summary>
        private void DeserializeNotificationsFromStore()
        {
            lock (m_Notifications)
            {
                //Load the file
                XmlSerializer ser = new XmlSerializer(m_Notifications.GetType());
                // StreamReader throws if store_original is missing, and the callers' catch blocks
                // turn that into log and event log entries.
                using (TextReader tr = new StreamReader(store_original))
                {
                    m_Notifications = ser.Deserialize(tr) as List<Notification>;
                }
            }
        }

        /// <summary>
        /// Save changes
        /// </summary>
        private void Save(bool WithLock)
        {
            try
            {
                // Callers that already hold the lock on m_Notifications pass false; InternalStop
                // passes true.
                if (WithLock)
                {
                    lock (m_Notifications)
                    {
                        _fileSaver.Save(store_original);
                    }
                }
                else
                {
                    _fileSaver.Save(store_original);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at save notifocations", ex);

                // Save failures are wrapped with the localized message and raised through
                // FireError, never rethrown, so AddNotification and the remove methods return
                // normally even when the file was not written.
                Exception saveException = new Exception(
                    Localization.Messages.NOTIFICATIONS_SAVING_FAILED, ex);
                FireError(saveException);
            }

        }

        /// <summary>
        /// Serialize notifications
        /// </summary>
        private void SerializeNotificationsToFile(string fname)
        {
            // Built from the list's runtime type, the same type DeserializeNotificationsFromStore
            // builds its serializer from, so a written file reads back as the same list type.
            XmlSerializer ser = new XmlSerializer(m_Notifications.GetType());
            // StreamWriter on a path replaces any existing content, so each call writes the whole
            // list; this method takes no lock itself and relies on Save's callers for it.
            using (TextWriter tw = new StreamWriter(fname))
            {
                ser.Serialize(tw, m_Notifications);
                tw.Flush();
            }
            Logger.DebugFormat("All notifications saved to file '{0}'", fname);
        }

        /// <summary>
        /// Add received notification to collection
        /// </summary>
        /// <param name="notification">Notification</param>
        public void AddNotification(Notification notification)
        {
            try
            {
                SYRERIX.Common.Helpers.CheckNull(notification, "notification");
                // Read before locking; each added notification is stamped with this
                // RemoteMachineName, overwriting any value it carried.
                var hostname = MelmeLin.Transport.ClientMachineNameContext.GetInstance().RemoteMachineName;
                lock (m_Notifications)
                {
                    notification.ClientHostname = hostname;
                    m_Notifications.Add(notification);
                    
                    Logger.DebugFormat("Added new notification. Type:{0}, Created:{1}", notification.Type, notification.Created);
                    // Passes false because this thread already holds the lock; the file is
                    // rewritten for every single add.
                    Save(false);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void AddNotifications(Notification[] notifications)
        {
            try
            {
                if (notifications == null)
                    throw new ArgumentNullException("notifications");
                var hostname = MelmeLin.Transport.ClientMachineNameContext.GetInstance().RemoteMachineName;
                // Stamping happens outside the lock and before anything is added, so a null
                // element throws here and leaves the list unchanged.
                foreach(var n in notifications)
                {
                    n.ClientHostname = hostname;
                }
                lock (m_Notifications)
                {
                    // One save covers the whole batch; adding 5 notifications rewrites the file
                    // once, not five times.
                    m_Notifications.AddRange(notifications);
                    Logger.DebugFormat("Added new {0} notifications", notifications.Length);
                    Save(false);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at AddNotifications", ex);
                throw;
            }
        }

        public Notification[] GetNotifications()
        {
            lock (m_Notifications)
            {
                Logger.DebugFormat("NotificationStore::GetNotifications. Notifications count:{0}", m_Notifications.Count);
                // ToArray gives the caller a new array that later adds or removes do not change;
                // the Notification objects inside it are the same ones the store holds.
                return m_Notifications.ToArray();
            }
        }

        public Notification[] GetNotifications(int TakeLimit)
        {
            lock (m_Notifications)
            {
                Logger.DebugFormat("NotificationStore::GetNotifications. Notifications count:{0}", m_Notifications.Count);
                // Takes from the front of the list in insertion order; a limit of 0 or less gives
                // an empty array, and one above Count gives all of them.
                return m_Notifications.Take(TakeLimit).ToArray();
            }
        }

        public void RemoveNotification(Notification notification)
        {
            try
            {
                if (notification == null)
                    throw new ArgumentNullException("notification");

                lock (m_Notifications)
                {
                    // Matching goes through List.Contains and Remove, so it uses Notification's
                    // equality; only the first match is removed, and the file is saved only when
                    // something matched.
                    if (m_Notifications.Contains(notification))
                    {
                        m_Notifications.Remove(notification);
                        Logger.DebugFormat("Notification removed. Type:{0}, Created:{1}", notification.Type, notification.Created);
                        Save(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at RemoveNotification", ex);
                throw;
            }
        }

        public void RemoveNotifications(Notification[] Notifications)
        {
            try
            {
                if (Notifications == null)
                    throw new ArgumentNullException("Notifications");

                lock (m_Notifications)
                {
                    // An empty array does nothing and saves nothing, but a non-empty one saves
                    // even when none of its entries matched.
                    if (Notifications.Length > 0)
                    {
                        // Contains is checked per entry as the loop reaches it, so if the input
                        // holds the same notification twice and the store holds two equal ones,
                        // both are removed.
                        foreach (Notification N in Notifications.Where(N => m_Notifications.Contains(N)))
                        {
                            m_Notifications.Remove(N);
                            Logger.DebugFormat("Notification removed. Type:{0}, Created:{1}", N.Type.ToString(), N.Created.ToString());
                        }
                        Save(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error at RemoveNotifications", ex);
                throw;
            }
        }


        public int Count
        {
            get
            {
                // Read under the lock so the value agrees with any add or remove that has
                // finished.
                lock (m_Notifications)
                {
                    return m_Notifications.Count;
                }
            }
        }

        #endregion INotificationStore Members

        static NotificationStore()
        {
            // Set once here and returned by Name.
            c_Name = "NotificationStore";
        }
        public NotificationStore(ICommandContext context)
        {
            // The list must exist before anything locks on it, and _context must be set before
            // NotificationStoreDirectoryPath and BuildFileName, which both read it.
            m_Notifications = new List<Notification>();
            _context = context;
            string directory = NotificationStoreDirectoryPath;
            // The directory must exist before the first save. The folder holding the store file
            // is created here, including the per-instance subfolder that BuildFileName may add.
            store_original = BuildFileName(directory, "NotificationStore.xml");
            CreateDirectoryIfNotExsist(Path.GetDirectoryName(store_original));
            // The saver is built last, once store_original is fixed.
            _fileSaver = new ReliableFileSaver(SerializeNotificationsToFile);
        }

        private void CreateDirectoryIfNotExsist(string path)
        {
            if (!Directory.Exists(path))
            {
                // Directory.CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(path);
            }
        }
        private string BuildFileName(string path, string fileName)
        {
            // An instance named Default in any letter case keeps the bare folder; with path
            // C:\Store, instance Node2 gives C:\Store\Node2\NotificationStore.xml, while DEFAULT
            // gives C:\Store\NotificationStore.xml.
            if (!_context.InstanceName.Equals("Default", StringComparison.InvariantCultureIgnoreCase))
            {
                path = Path.Combine(path, _context.InstanceName);
            }
            string result = Path.Combine(path, fileName);
            return result;
        }

        #region Properties

        private static string ExecutingAssemblyPath
        {
            get
            {
                // Folder of the assembly holding this class, used only to find a store file to
                // move into place.
                return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
        }

        private string NotificationStoreDirectoryPath
        {
            get
            {
                // Read from the host config's custom parameters on each access; the constructor
                // reads it once.
                string directory = _context.GetComponent<IHostConfigManager>().GetConfig().CustomParams.GetValueOrDefault("NotificationStorePath");
                Logger.DebugFormat("NotificationStorePath parametr from HostConfig has value: '{0}'", directory);
                // Expands %NAME% references, so a configured %ProgramData%\Store becomes a folder
                // under that variable's value.
                directory = Environment.ExpandEnvironmentVariables(directory);
                Logger.DebugFormat("Directory of NotificationStore file after expanding variables: '{0}'", directory);

                return directory;
            }
        }
        #region Unused Properties

        public string[] Events
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public override string Name
        {
            get
            {
                return c_Name;
            }
        }

        #endregion Unused Properties

        #endregion Properties
    }
}
