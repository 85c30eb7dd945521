using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using Aladdin.CAPI;
using Aladdin.CAPI.CSP;
using Aladdin.CAPI.GOST;
using Aladdin.CAPI.GOST.NortaVio;

using _CT1 = System.Guid;
using _CT2 = Aladdin.CAPI.ContainerNameSpecification2;
using _MSG = Aladdin.CAPI.GOST.VipNet.CSP.Localization.Message;

// PLATFORM DEPENDENT: VipNet CSP

namespace Aladdin.CAPI.GOST.VipNet.CSP
{
    /// <summary>
    /// Хранилище ключей VipNet CSP для НЗК
    /// </summary>
    public class NzkAwareStore : SmartCardStore
    {
        /// <summary>
        /// The store starts outside the card mode, so by default FindAllContainers keeps only names
        /// without the card prefix.
        /// </summary>
        internal NzkAwareStore(Provider provider, bool exportable = false) : 
            base(provider, exportable) 
        {
            // режим НЗК
            UseNzk = false;
        }

        /// <summary>
        /// Режим поддержки НЗК 
        /// </summary>
        public bool UseNzk { get; set; }

        // получить все доступные контейнеры
        internal override string[] FindAllContainers(string reader)
        {
            // получить все доступные контейнеры
            string[] names = base.FindAllContainers(reader);
         
            // выделить контейнеры в зависимости от режима
            return names.Where(c => UseNzk == c.StartsWith("1|2\\5|1500\\")).ToArray();
        }
        
        // вид имени контейнера
        public override Type ContainerNameSpecificationType
        {
            get
            {                 
                // The resolved type is cached on first read, so switching UseNzk afterwards does
                // not change the answer; set the mode before anything reads this property.
                if (_containerNameSpecificationType == null)
                {
                    // In the card mode only ContainerNameSpecification2 is offered, so callers
                    // build names that MakeContainerName will accept.
                    if (UseNzk)
                    {
                        _containerNameSpecificationType = typeof(ContainerNameSpecification2);
                    }
                    else
                    {
                        _containerNameSpecificationType = base.ContainerNameSpecificationType;
                    }
                }
                // вернуть вид спецификатора имени
                return _containerNameSpecificationType;
            }
        }
        // имя контейнера по спецификации
        public override string MakeContainerName(
            IContainerNameSpecification nameSpec)
        {
            // Outside the card mode any specification goes straight to the base class; in it, only
            // a ContainerNameSpecification2 carrying the one accepted applet GUID passes.
            if (UseNzk)
            {
                // проверить вид спецификатора имени
                var specification = nameSpec as _CT2;
                // проверить идентификатор апплета
                if (specification == null || specification.AppletGuid != _CT2_GUID)
                {
                    // A null or differently typed specification also lands here, since the cast
                    // then yields null.
                    throw new ArgumentException(_MSG.E_NOT_SUPPORTED_APPLET);
                }
            }
            // при заданном имени - вернуть имя контейнера
            return base.MakeContainerName(nameSpec);
        }

        private Type _containerNameSpecificationType;

        /// <summary>
        /// The only applet identifier MakeContainerName accepts while UseNzk is true.
        /// </summary>
        private static _CT1 _CT2_GUID = new _CT1("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD");

    } // NzkAwareStore
} // Aladdin.CAPI.GOST.VipNet.CSP
