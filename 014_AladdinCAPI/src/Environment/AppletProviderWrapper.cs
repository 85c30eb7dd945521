/*
 * Wraps an inner applet provider so that each applet and applet description it returns is paired
 * with the environment, and picks applets on top of that. The selector methods fetch wrapped
 * applets for a reader session and rank them, either by the environment's per-provider priority,
 * where the lowest number wins, or for secure logon by a fixed ordered list of applet ids. The
 * environment and the inner provider are set in the constructor and shared by all members.
 */
using System;
using System.Collections.Generic;
using Aladdin.Logging;
using Aladdin.CAPI;
using Aladdin.CAPI.PKCS12;
using Aladdin.CAPI.PBE;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI.SCard;
using Aladdin.Math;

using log4net;
using Aladdin.CAPI.Environment.Localization;

namespace Aladdin.CAPI.Environment
{
    class AppletProviderWrapper : IAppletSelector, IAppletProvider
    {
        public AppletProviderWrapper(IEnvironment environment, IAppletProvider provider)
        {
            m_TALEnvironment = environment;

            m_Provider = provider;
        }

        #region IAppletProvider members

        /// <summary>
        /// Always throws NotSupportedException, so callers must not rely on this wrapper for
        /// locking needs.
        /// </summary>
        public virtual LockRequierdEnum LockRequired
        {
            get { throw new NotSupportedException(); }
        }

        public virtual IAppletDescription[] SupportedApplets
        {
            get
            {
                // The array from the inner provider is overwritten element by element with
                // wrappers and then returned as the same array.
                IAppletDescription[] descriptions = m_Provider.SupportedApplets;
                for (int i = 0; i < descriptions.Length; i++)
                {
                    descriptions[i] = new AppletDescriptionWrapper(m_TALEnvironment, descriptions[i]);
                }
                return descriptions;
            }
        }

        public virtual IApplet[] GetSCardApplets(IReaderSession readerSession)
        {
            // Each applet is replaced in place by a wrapper, so the selector methods below work
            // only with wrapped applets.
            IApplet[] ret = m_Provider.GetSCardApplets(readerSession);

            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new AppletWrapper(m_TALEnvironment, ret[i]);
            }

            return ret;
        }

        #endregion

        #region Members

        private bool IsAvailableProviders(string strProviderName)
        {
            // True when the environment's provider factory map has this exact name as a key.
            return m_TALEnvironment.Factories.Providers.ContainsKey(strProviderName);
        }

        #endregion

        #region IAppletSelector Members

        IApplet IAppletSelector.GetPriorityApplet(IReaderSession readerSession, string strProviderName)
        {
            IApplet[] applets = this.GetSCardApplets(readerSession);
            return ((IAppletSelector)this).SelectPriorityApplet(applets, strProviderName);
        }

        IProvider[] IAppletSelector.GetAvailableProvidersWithPriorityByApplet(IReaderSession readerSession, Guid appletId)
        {
            IApplet[] applets = this.GetSCardApplets(readerSession);
            return ((IAppletSelector)this).SelectProvidersWithPriorityByApplet(applets, appletId);
        }

        IApplet IAppletSelector.SelectPriorityApplet(IApplet[] applets, string strProviderName)
        {
            // A sorted dictionary keyed by priority makes its first value the applet with the
            // lowest priority number. Two matching applets with the same priority make Add throw
            // ArgumentException.
            SortedDictionary<Int32, IApplet> priority_dic = new SortedDictionary<int, IApplet>();

            string[] providers_name = null;
            string name_provider = strProviderName;

            foreach (IApplet applet in applets)
            {
                providers_name = applet.Description.SupportedProviders;
                // Only applets whose description lists the requested provider name by exact string
                // match take part in the ranking.
                if (Array.Exists(providers_name, delegate(string name) { return name == name_provider; }))
                {
                    priority_dic.Add(m_TALEnvironment.GetAppletPriority(applet.Description.Id, name_provider), applet);
                }
            }

            // No applet supports the provider, so no applet can be chosen.
            if (priority_dic.Count == 0)
            {
                throw new ObjectNotFoundException(Message.E_PRIORITY_APPLET_NOT_FOUND);
            }

            // Example: if the matching applets have priorities 3 and 1, the first enumerated value
            // is the applet with priority 1.
            SortedDictionary<Int32, IApplet>.ValueCollection.Enumerator priority_applet = priority_dic.Values.GetEnumerator();
            priority_applet.MoveNext();

            return priority_applet.Current;
        }

        IProvider[] IAppletSelector.SelectProvidersWithPriorityByApplet(IApplet[] applets, Guid appletId)
        {
            // Array.Find gives the first applet with this id, or null when there is none.
            IApplet applet = Array.Find(applets, delegate(IApplet app)
            {
                return app.Description.Id == appletId;
            });

            IProvider[] providers = applet.Description.AvailableProviders;

            // A provider is kept only when this applet is also the top-ranked applet among all
            // applets for that provider. The ranking can throw ObjectNotFoundException for a
            // provider that no applet supports.
            return Array.FindAll(providers, delegate(IProvider provider)
            {
                IApplet priorityApplet = ((IAppletSelector)this).SelectPriorityApplet(applets, provider.Name);
                return priorityApplet.Description.Id == applet.Description.Id;
            });
        }

        #endregion

        #region IAppletSelector Secure Logon Members

        /// <summary>
        /// The position in this list sets the secure logon priority: earlier ids win over later
        /// ones.
        /// </summary>
        private readonly List<Guid> m_sl_applet_ids_by_priority = new List<Guid>
            {
                 new Guid("7F258209-7691-4B2C-A5E9-33CFCAE47023"),
                 new Guid("097FF50A-0335-4863-A81F-2E1C497EACF3"),
                 new Guid("68AC9EA6-C32E-4654-9AD0-751863B3D56B"),
                 new Guid("DDF0C439-B4DB-4FE3-A876-D62474FC2C7B"),
                 new Guid("4376D672-750E-4EE0-89C3-41EE2F58E296"), 
                 new Guid("DBBF8885-DBD3-416E-A112-39108869BF0E")
            };

        IApplet IAppletSelector.GetSecureLogonPriorityApplet(IReaderSession reader_session)
        {
            IApplet[] applets = this.GetSCardApplets(reader_session);

            IApplet secure_logon_applet = null;

            // Returns the first listed id that is present in the session's applets. For example,
            // if only the third and fifth ids are present, the third wins. If none of the ids is
            // present, the method returns null.
            foreach (Guid applet_id in m_sl_applet_ids_by_priority)
            {
                secure_logon_applet = Array.Find(applets, delegate(IApplet app)
                    {
                        return app.Description.Id == applet_id;
                    });

                if (secure_logon_applet == null)
                    continue;

                return secure_logon_applet;
            }

            return null;
        }

        #endregion

        private IEnvironment m_TALEnvironment;
        private IAppletProvider m_Provider;
    }
}
