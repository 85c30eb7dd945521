/*
 * Lists the CaConfig type and its four subclasses for the known-type resolver interface, so a
 * serializer that consults it can handle each concrete CA config.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Common.WCF;

namespace Aladdin.EMS.Common
{
    public class CaConfigResolver : IKnownTypeResolver
    {
        #region IKnownTypeResolver

        public  IEnumerable<Type> GetTypes()
        {
            return new List<Type>()
                {
                    typeof(CaConfig),
                    typeof(MsCaConfig),
                    typeof(CpCaConfig),
                    typeof(CpCa20Config),
                    typeof(ViPNetCaConfig),
                };
        }

        #endregion

    }
}
