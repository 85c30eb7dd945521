/*
 * Provides the application logic component, reporting its name from c_Name and exposing the local
 * computer's SID as a string, read once from Helpers.LocalComputerSidAsString and cached in
 * m_WrkSID.
 */
namespace MelmeLin.Client.Components
{
    using System;
    using MelmeLin.Common;
    using MelmeLin.Client.Interfaces;
    using SYRERIX.Common.Host;
    using System.Net.NetworkInformation;

    /// <summary>
    /// Логика приложения
    /// </summary>
    public class BusinessLogic : UnboundComponentWithEvents, IBusinessLogic
    {
        /// <summary>
        /// Static and writable, so assigning it changes Name for every instance.
        /// </summary>
        public static string c_Name = "BusinessLogic";

        public override string Name
        {
            get { return c_Name; }
        }

        #region public fields

        /// <summary>
        /// Возвращает SID текущего компьютера 
        /// </summary>
        public String WorkstationSID
        {
            get
            {
                // An empty or null result is not cached, so the lookup repeats on each read until
                // it returns a value.
                if (String.IsNullOrEmpty(m_WrkSID))
                    m_WrkSID = Helpers.LocalComputerSidAsString;
                return m_WrkSID;
            }
        }

        #endregion

        #region private fields
        /// <summary>
        /// SID текущего компьютера
        /// </summary>
        private String m_WrkSID = String.Empty; 
        #endregion
    }
}
