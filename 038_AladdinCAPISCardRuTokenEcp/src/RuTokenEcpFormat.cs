/*
 * Defines the RuToken ECP container initialization parameters and the initialization service that
 * uses the shared base formatter. CRuTokenEcpFormatParams fills itself in its constructor with
 * named entries, each with a type, a default given as text, a description and, for all but the
 * last, two trailing numeric arguments. CRuTokenEcpFormat, like the info service, only supplies a
 * new CRtPkcs11EcpModule and a display name to CBaseRtPkcs11Format.
 */
using System;
using System.Globalization;


using Aladdin.Logging;
using Aladdin.CAPI.SCard.RuToken;

namespace Aladdin.CAPI.SCard.RuTokenEcp
{
    ////////////////////////////////////////////////////////////////////////////
    // Параметры инициализации ключевого контейнера

    public class CRuTokenEcpFormatParams : FormatParams
    {
        // конструктор
        [PublicAspect]
        public CRuTokenEcpFormatParams()
        {
            // параметры инициализации карты
            Add(new AppletFormatParam(
                "currentSOPIN", 
                AppletFormatParamType.String, 
                null, 
                null,
                "Current admin pin. Should be set, if token already initialized with PIN SO authentication type", 
                6, 32));

            // Like every Int entry here, the default is given as a string ("3"). The trailing
            // arguments are 1 and 3, so the default equals the upper one.
            Add(new AppletFormatParam(
                "changeUserPINPolicy",
                AppletFormatParamType.Int,
                "3",
                null,
                "Policy change flags",
                1,
                3));

            // Unlike currentSOPIN above, which has a null default, the admin PIN gets a fixed
            // default value. It keeps the same 6 and 32 trailing arguments.
            Add(new AppletFormatParam(
                "soPIN",
                AppletFormatParamType.String,
                "87654321",
                null,
                "Admin pin",
                6,
                32));

            // The default 6 equals both trailing arguments. It also matches the trailing 6 given
            // to each PIN string entry.
            Add(new AppletFormatParam(
                "minAdminPinLen",
                AppletFormatParamType.Int,
                "6",
                null,
                "Min number of chars in admin pin",
                6,
                6));

            // The trailing arguments run from 0 up to 10, which is also the default.
            Add(new AppletFormatParam(
                "maxAdminRetryCount",
                AppletFormatParamType.Int,
                "10",
                null,
                "Max admin pin retry count",
                0,
                10));

            // The user PIN mirrors the admin PIN entry: a String type, a fixed default and
            // trailing arguments 6 and 32.
            Add(new AppletFormatParam(
                "userPIN",
                AppletFormatParamType.String,
                "12345678",
                null,
                "User pin",
                6,
                32));

            Add(new AppletFormatParam(
                "minUserPinLen",
                AppletFormatParamType.Int,
                "6",
                null,
                "Min number of chars in user pin",
                6,
                6));

            Add(new AppletFormatParam(
                "maxUserRetryCount",
                AppletFormatParamType.Int,
                "10",
                null,
                "Max user pin retry count",
                0,
                10));

            Add(new AppletFormatParam(
                "label",
                AppletFormatParamType.String,
                "",
                null,
                "Token label",
                1,
                32));

            // This is the only entry built with the shorter constructor form, so no trailing
            // numeric arguments are given.
            Add(new AppletFormatParam(
                "useRepairMode",
                AppletFormatParamType.Int,
                "0", 
                null, 
                "Repair mode"));
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Сервис инициализации приложения
    
    internal class CRuTokenEcpFormat : CBaseRtPkcs11Format
    {
        // конструкторы
        [PublicAspect]
        public CRuTokenEcpFormat() : base(new CRtPkcs11EcpModule()) {}
        /// <summary>
        /// The session and environment are passed unchanged to the base together with a module
        /// created for this instance.
        /// </summary>
        [PublicAspect]
        public CRuTokenEcpFormat(IReaderSession reader_session, IEnvironment environment) :
            base(new CRtPkcs11EcpModule(), reader_session, environment) {}

        // отображаемое имя
        public override string DisplayName(CultureInfo culture)
        {
            return "Rutoken ECP PKCS11 initialization service";
        }

        // описание сервиса
        public override IAppletServiceDescription Description { get { return this; } }
    }
}
