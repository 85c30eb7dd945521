using System;
using System.Linq;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using SYRERIX.Common;
using Helpers = MelmeLin.Common.Helpers;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Токен
    /// </summary>
    // ReSharper disable once CheckNamespace
    internal class PhysicalToken : IPhysicalTokenWithTokenModel
    {
        #region Constructors


        /// <summary>
        /// Создает <see cref="PhysicalToken"/>
        /// </summary>
        public PhysicalToken()
        {
        }


        /// <summary>
        /// Создает <see cref="PhysicalToken"/>
        /// </summary>
        /// <param name="token">
        /// Токен
        /// </param>
        /// <param name="tokenModel">
        /// Модель токена
        /// </param>
        public PhysicalToken(IPhysicalToken token, ITokenModel tokenModel)
        {
            // A null token is rejected up front; its Applets is not checked and must be non-null
            // for the Select below.
            Helpers.CheckNull(token, "token");

            // Each applet is copied into a model TokenApplet so the PIN status and policy
            // extensions can read it later.
            ITokenApplet[] applets = token.Applets.Select(x => new TokenApplet(x)).ToArray();

            Applets = applets;
            // DefaultApplet keeps the source reference and is not among the copied applets, so it
            // is not a TokenApplet copy.
            DefaultApplet = token.DefaultApplet;
            DefaultNortaViovider = token.DefaultNortaViovider;
            InternalModelName = token.InternalModelName;
            ManufactureDate = token.ManufactureDate;
            ModelId = token.ModelId;
            ModelName = token.ModelName;
            ModelTag = token.ModelTag;
            TokenModel = tokenModel;
            ReaderName = token.ReaderName;
            TokenId = token.TokenId;
            TokenType = token.TokenType;
        }

        #endregion


        #region Properties


        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        public string TokenId { get; set; }


        /// <summary>
        /// Идентификатор модели устройства
        /// </summary>
        public string ModelId { get; set; }


        /// <summary>
        /// Название модели
        /// </summary>
        public string ModelName { get; set; }


        /// <summary>
        /// Дополнительная модель
        /// </summary>
        public ITokenModel TokenModel { get; set; }


        /// <summary>
        /// Внутреннее название модели
        /// </summary>
        public string InternalModelName { get; set; }


        /// <summary>
        /// Название ридера
        /// </summary>
        public string ReaderName { get; set; }


        /// <summary>
        /// Тип устройства
        /// </summary>
        public TokenType TokenType { get; set; }


        /// <summary>
        /// Приложения
        /// </summary>
        public ITokenApplet[] Applets { get; set; }


        /// <summary>
        /// Уникальный идентификатор устройства
        /// </summary>
        public string UniqueTokenID
        {
            get
            {
                // Plain concatenation with no separator, e.g. ModelId "A1" plus TokenId "23"
                // equals ModelId "A12" plus TokenId "3" as "A123".
                return ModelId + TokenId;
            }
        }


        /// <summary>
        /// Тег модели
        /// </summary>
        public string ModelTag { get; set; }


        /// <summary>
        /// Провайдер для выполнения криптографических операций
        /// </summary>
        public NortaViovider DefaultNortaViovider { get; set; }


        /// <summary>
        /// Приложение по умолчанию
        /// </summary>
        public ITokenApplet DefaultApplet { get; set; }


        /// <summary>
        /// Дата производства устройства
        /// </summary>
        public DateTime? ManufactureDate { get; set; }

        #endregion


        #region IEquatable members


        /// <summary>
        /// Проверяет, соответствует ли данный токен другому токену
        /// </summary>
        /// <param name="other">
        /// Токен для сравнения
        /// </param>
        /// <returns>
        /// Данный токен соответствует другому
        /// </returns>
        public bool Equals(IPhysicalTokenWithTokenModel other)
        {
            if (null == other)
            {
                return false;
            }

            // Identity is UniqueTokenID compared case-insensitively; all other properties are
            // ignored.
            return string.Equals(other.UniqueTokenID, UniqueTokenID, StringComparison.InvariantCultureIgnoreCase);
        }


        /// <summary>
        /// Проверяет, соответствует ли данный токен другому токену
        /// </summary>
        /// <param name="other">
        /// Токен для сравнения
        /// </param>
        /// <returns>
        /// Данный токен соответствует другому
        /// </returns>
        public bool Equals(PhysicalToken other)
        {
            if (null == other)
            {
                return false;
            }

            return string.Equals(other.UniqueTokenID, UniqueTokenID, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object other)
        {
            if (null == other)
                return false;

            // Only PhysicalToken instances can compare equal through object.Equals; other
            // IPhysicalTokenWithTokenModel implementations are always unequal here.
            var physicalToken = other as PhysicalToken;

            if (null == physicalToken)
                return false;

            return string.Equals(physicalToken.UniqueTokenID, UniqueTokenID, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Hashes UniqueTokenID case-insensitively, matching Equals.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(UniqueTokenID);
        }

        public override string ToString()
        {
            return String.Format("{0} ({1})", TokenId, ModelName);
        }

        #endregion
    }
}
