/*
 * Wraps a physical token and its optional card reader record so the token can be shown and sorted
 * as one flat row. Model and id values always come from the physical token, while owner, status
 * and created date come from the card reader and fall back when there is none. The constructor and
 * RefreshCardReader both store the rights flag and message, then rewrite the card reader's four
 * dates to local time on the passed object itself. SortParameters lists the column names that
 * match these properties, with their display tokens and value types.
 */
using System;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Localization;
using MelmeLin.Common.SmartList;
using MelmeLin.Common.Tokens;
using Messages = MelmeLin.Admin.Interfaces.Localization.Messages;

namespace MelmeLin.Admin.Interfaces.Entities.CardReaders
{
    public class CardReaderWrapper
    {
        #region Static

        /// <summary>
        /// Column definitions for this row type, each pairing a column name with a display token
        /// and a value type. VisibleIndex sets column order 1, 2, 3, 5, 6, and ModelName is the
        /// default sort. The last four entries set no VisibleIndex.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters = new SortPropertyInfo[]
        {
            new SortPropertyInfo(
                "ModelName",
                "ModelName",
                DisplayNames.TOKEN_MODEL_DESCRIPTION,
                typeof (string))
            {
                VisibleIndex = 1,
                DefaultSort = true
            },

            new SortPropertyInfo(
                "Id",
                "Id",
                DisplayNames.TOKEN_GLOBAL_ID,
                typeof (string))
            {
                VisibleIndex = 2,
            },

            new SortPropertyInfo(
                "Owner",
                "Owner",
                DisplayNames.TOKEN_OWNER,
                typeof (string))
            {
                VisibleIndex = 3,
            },

            new SortPropertyInfo(
                "ContainerPath",
                "ContainerPath",
                DisplayNames.TOKEN_CONTAINER_PATH,
                typeof (string))
            {
                IsBound = false,
                VisibleIndex = 5
            },

            new SortPropertyInfo(
                "State",
                "State",
                DisplayNames.STATUS,
                typeof (TokenStateMask))
            {
                VisibleIndex = 6
            },

            new SortPropertyInfo(
                "ManufactureDate",
                "ManufactureDate",
                DisplayNames.TOKEN_MANUFACTURE_DATE,
                typeof (DateTime?)),

            new SortPropertyInfo(
                "CreatedDate",
                "CreatedDate",
                DisplayNames.TOKEN_CREATED_DATE,
                typeof (DateTime?)),

            new SortPropertyInfo(
                "InternalModelName",
                "InternalModelName",
                DisplayNames.TOKEN_MODEL_NAME,
                typeof (string)),

            new SortPropertyInfo(
                "ModelTag",
                "ModelTag",
                DisplayNames.TOKEN_MODEL_TAG,
                typeof (string)),
        };

        #endregion

        #region Private Fields

        /// <summary>
        /// Defaults match a caller that has rights and no message, though both constructors
        /// overwrite them.
        /// </summary>
        private string _noRightsMessage = "";
        private bool _haveRights = true;
        /// <summary>
        /// Null means the token has no card reader record, which IsRegistered, Owner, State and
        /// CreatedDate all test.
        /// </summary>
        private CardReader _cardReader;
        private IPhysicalToken _physicalToken;

        #endregion

        #region Wrapped from IPhysicalToken

        public string ModelName { get { return _physicalToken.ModelName; } }

        public string ModelId { get { return _physicalToken.ModelId; } }

        public string ModelTag { get { return _physicalToken.ModelTag; } }
        public string InternalModelName { get { return _physicalToken.InternalModelName; } }

        public string Id { get { return _physicalToken.TokenId; } }

        #endregion

        /// <summary>
        /// An empty string rather than null when unregistered, so display and sort code never see
        /// null here.
        /// </summary>
        public string Owner { get {return _cardReader == null ? string.Empty : _cardReader.UserName;  } }

        /// <summary>
        /// Rights are checked first, so without rights the result is the unknown message even for
        /// an unregistered token. With rights, a null card reader gives the not-registered message.
        /// Otherwise the integer StateMask is cast to TokenStateMask and turned into its localized
        /// name.
        /// </summary>
        public string State { get {
            if (_haveRights)
            {
                return _cardReader == null ? Messages.I_EAP_COMMON_NOT_REGISTERED : LocalizedEnumConverter.ConvertToString((TokenStateMask)_cardReader.StateMask);
            }
            else
            {
                return Messages.I_EAP_COMMON_UNKNOWN;
            }
        } }

        public string NoRightsMessage { get { return _noRightsMessage; } }

        public bool HaveRights { get { return _haveRights; } }
        
        public bool IsRegistered { get { return _cardReader != null; } }

        public DateTime? CreatedDate { get { return _cardReader == null ? (DateTime?) null : _cardReader.CreatedDate; } }

        /// <summary>
        /// Read from the physical token, not from the card reader's ManufactureDate, which is
        /// converted to local time but never exposed here.
        /// </summary>
        public DateTime? ManufactureDate { get { return PhysicalToken.ManufactureDate; } }

        public CardReader CardReader { get { return _cardReader; } }

        public IPhysicalToken PhysicalToken { get { return _physicalToken; } }

        /// <summary>
        /// Replaces the card reader and rights but keeps the same physical token. As in the
        /// constructor, the new card reader's dates are overwritten with local-time values on that
        /// object.
        /// </summary>
        public void RefreshCardReader(CardReader cardReader, bool haveRights, string noRightsMessage)
        {
            _haveRights = haveRights;
            _noRightsMessage = noRightsMessage;
            _cardReader = cardReader;
            if (_cardReader != null)
            {
                _cardReader.CreatedDate = GetLocalDateTime(_cardReader.CreatedDate);
                _cardReader.DeletedDate = GetLocalDateTime(_cardReader.DeletedDate);
                _cardReader.ManufactureDate = GetLocalDateTime(_cardReader.ManufactureDate);
                _cardReader.ModifiedDate = GetLocalDateTime(_cardReader.ModifiedDate);
            }
        }

        /// <summary>
        /// The physical token is stored without a null check, and the Wrapped properties and
        /// ManufactureDate dereference it.
        /// </summary>
        public CardReaderWrapper(IPhysicalToken physicalToken, CardReader cardReader, bool haveRights, string noRightsMessage)
        {
            _haveRights = haveRights;
            _noRightsMessage = noRightsMessage;
            _cardReader = cardReader;
            _physicalToken = physicalToken;
            if (_cardReader != null)
            {
                _cardReader.CreatedDate = GetLocalDateTime(_cardReader.CreatedDate);
                _cardReader.DeletedDate = GetLocalDateTime(_cardReader.DeletedDate);
                _cardReader.ManufactureDate = GetLocalDateTime(_cardReader.ManufactureDate);
                _cardReader.ModifiedDate = GetLocalDateTime(_cardReader.ModifiedDate);
            }
        }

        /// <summary>
        /// Null passes through unchanged. Otherwise DateTime.ToLocalTime leaves a Local-kind value
        /// as it is and treats Utc or Unspecified kinds as UTC when it converts.
        /// </summary>
        public static DateTime? GetLocalDateTime(DateTime? dateTime)
        {
            return dateTime == null ? (DateTime?)null : (dateTime.Value.ToLocalTime());
        }
    }
}
