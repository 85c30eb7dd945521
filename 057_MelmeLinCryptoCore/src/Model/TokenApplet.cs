using System;
using MelmeLin.Common.Bio;
using MelmeLin.Common.Tokens;
using SYRERIX.Common;

// ReSharper disable once CheckNamespace
namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Приложение токена
    /// </summary>
    internal class TokenApplet : ITokenApplet
    {
        /// <summary>
        /// Создает <see cref="TokenApplet"/>
        /// </summary>
        public TokenApplet()
        {
        }


        /// <summary>
        /// Создает <see cref="TokenApplet"/>
        /// </summary>
        /// <param name="applet">
        /// Приложение
        /// </param>
        public TokenApplet(ITokenApplet applet)
        {
            // Copies a snapshot of every field, so later changes to the source applet are not
            // seen.
            Helpers.CheckNull(applet, "applet");

            AppletId = applet.AppletId;
            Name = applet.Name;
            DisplayName = applet.DisplayName;
            IsInitialized = applet.IsInitialized;
            Label = applet.Label;
            SerialNumber = applet.SerialNumber;
            Version = applet.Version;
            MemoryTotal = applet.MemoryTotal;
            MemoryFree = applet.MemoryFree;
            UserIsLocked = applet.UserIsLocked;
            UserBioIsLocked = applet.UserBioIsLocked;
            AdminIsLocked = applet.AdminIsLocked;
            UserTrysCurrent = applet.UserTrysCurrent;
            UserTrysMax = applet.UserTrysMax;
            UserBioTrysCurrent = applet.UserBioTrysCurrent;
            UserBioTrysMax = applet.UserBioTrysMax;
            AdminTrysCurrent = applet.AdminTrysCurrent;
            AdminTrysMax = applet.AdminTrysMax;
            MaxFingers = applet.MaxFingers;
            ImageQuality = applet.ImageQuality;
            FarLevel = applet.FarLevel;
            EnrolledFingers = applet.EnrolledFingers;
            IsEnforcedPinChange = applet.IsEnforcedPinChange;
            AuthFactorType = applet.AuthFactorType;

            Capabilities = applet.Capabilities;

            // For this one applet id, compared case-insensitively, the capabilities reported by
            // the source are overridden; AppletId must be non-null or this line throws.
            if (AppletId.Equals("F8C79A2D-BF68-428B-80F9-5DD48C5FA7BD", StringComparison.InvariantCultureIgnoreCase))
            {
                // Forces the certificate container capability on.
                if ((Capabilities & Capability.CertContainer) != Capability.CertContainer)
                {
                    Capabilities |= Capability.CertContainer;
                }

                // Forces PIN change to be allowed.
                if ((Capabilities & Capability.ChangePinAllowed) != Capability.ChangePinAllowed)
                {
                    Capabilities |= Capability.ChangePinAllowed;
                }

                // Clears the forced PIN change capability; XOR is used only after checking the bit
                // is set, so it always clears and never sets it.
                if ((Capabilities & Capability.ForcePinChangeAllowed) == Capability.ForcePinChangeAllowed)
                {
                    Capabilities ^= Capability.ForcePinChangeAllowed;
                }
            }

            // Status and policy are read from the source applet's ITokenAppletExt and come out
            // null when it lacks them.
            UserPinStatus = applet.GetInternalUserPinStatus();
            DsPinStatus = applet.GetInternalDsPinStatus();
            PukStatus = applet.GetInternalPukStatus();
            UserPinPolicy = applet.GetInternalUserPinPolicy();
            DsPinPolicy = applet.GetInternalDsPinPolicy();
        }


        /// <summary>
        /// Идентификатор
        /// </summary>
        public string AppletId { get; set; }


        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// Название для интерфейса
        /// </summary>
        public string DisplayName { get; set; }


        /// <summary>
        /// Инициализировано ли приложение
        /// </summary>
        public bool IsInitialized { get; set; }


        /// <summary>
        /// Короткое, удобочитаемое название. НЕ должно использоваться как идентификатор.
        /// </summary>
        public string Label { get; set; }


        /// <summary>
        /// Серийный номер
        /// </summary>
        public string SerialNumber { get; set; }


        /// <summary>
        /// Версия
        /// </summary>
        public string Version { get; set; }


        /// <summary>
        /// Объем памяти
        /// </summary>
        public uint MemoryTotal { get; set; }


        /// <summary>
        /// Объем свободной памяти
        /// </summary>
        public uint MemoryFree { get; set; }


        /// <summary>
        /// Возможности приложения
        /// </summary>
        public Capability Capabilities { get; set; }


        /// <summary>
        /// Заблокирован ли пользовательский ПИН-код
        /// </summary>
        public bool? UserIsLocked { get; set; }


        /// <summary>
        /// Заблокирован ли биометрический ПИН-код
        /// </summary>
        public bool? UserBioIsLocked { get; set; }


        /// <summary>
        /// Заблокирован ли административный ПИН-код
        /// </summary>
        public bool? AdminIsLocked { get; set; }


        /// <summary>
        /// Сколько пользовательских попыток ввода ПИН-кода было сделано
        /// </summary>
        public uint? UserTrysCurrent { get; set; }


        /// <summary>
        /// Максимальное число попыток ввода пользовательского ПИН-кода
        /// </summary>
        public uint? UserTrysMax { get; set; }


        /// <summary>
        /// Сколько биометрических попыток ввода ПИН-кода было сделано
        /// </summary>
        public uint? UserBioTrysCurrent { get; set; }


        /// <summary>
        /// Максимальное число попыток ввода биометрического ПИН-кода
        /// </summary>
        public uint? UserBioTrysMax { get; set; }


        /// <summary>
        /// Сколько административных попыток ввода ПИН-кода было сделано
        /// </summary>
        public uint? AdminTrysCurrent { get; set; }


        /// <summary>
        /// Максимальное число попыток ввода админимтративного ПИН-кода
        /// </summary>
        public uint? AdminTrysMax { get; set; }


        /// <summary>
        /// Максимальное число отпечатков пальцев
        /// </summary>
        public int? MaxFingers { get; set; }


        /// <summary>
        /// Максимальное качество изображения отпечатка
        /// </summary>
        public int? ImageQuality { get; set; }


        /// <summary>
        /// Уровень FAR
        /// </summary>
        public FarLevel? FarLevel { get; set; }


        /// <summary>
        /// Число записанных отпечатков
        /// </summary>
        public int? EnrolledFingers { get; set; }


        /// <summary>
        /// Принудительная смена ПИН-кода
        /// </summary>
        public bool? IsEnforcedPinChange { get; set; }


        /// <summary>
        /// Тип аутентификации
        /// </summary>
        public AuthFactorType AuthFactorType { get; set; }


        /// <summary>
        /// Статус пользовательского ПИН-кода
        /// </summary>
        public AuthenticatorStatus UserPinStatus { get; set; }


        /// <summary>
        /// Статус DS-ПИН-кода
        /// </summary>
        public AuthenticatorStatus DsPinStatus { get; set; }


        /// <summary>
        /// Статус ПУК-кода
        /// </summary>
        public AuthenticatorStatus PukStatus { get; set; }


        /// <summary>
        /// Политика использования пользовательского ПИН-кода
        /// </summary>
        public AuthenticatorPolicy UserPinPolicy { get; set; }


        /// <summary>
        /// Политика использования DS-ПИН-кода
        /// </summary>
        public AuthenticatorPolicy DsPinPolicy { get; set; }
    }
}
