/*
 * Describes a token model: its identifiers, type, case, memory and colour, plus the applet types,
 * tokens and card readers linked to it. Wrap gives a detached copy that keeps the scalar fields
 * and wrapped applet types but leaves tokens and card readers empty. Color turns the stored ARGB
 * integer into a localised colour name or a "#" fallback. IsOtpTokenType classifies the model by
 * its TokenType.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Interfaces;
using MelmeLin.Common.SmartList;
using System.Drawing;
using MelmeLin.Common.Tokens;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public class TokenModel : IWrapping<TokenModel>
    {
        /// <summary>
        /// Set only on copies made by Wrap, whose own Wrap then returns them unchanged.
        /// </summary>
        protected bool m_Wrapped;

        /// <summary>
        /// All three collections start empty. A copy from Wrap therefore has empty Tokens and
        /// CardReaders, and an empty AppletTypes when the source's AppletTypes is null.
        /// </summary>
        public TokenModel()
        {
            AppletTypes = new HashSet<AppletType>();
            Tokens      = new HashSet<Token>();
            CardReaders = new HashSet<CardReader>();
        }

        public int Id { get; set; }
        public string GlobalId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int CaseTypeId { get; set; }
        public int TokenTypeId { get; set; }
        public int? Memory { get; set; }
        public int? ColorId { get; set; }
        public int AdditionalFeatures { get; set; }
        public bool Enabled { get; set; }
        public string VisualCode { get; set; }
        public virtual ICollection<AppletType> AppletTypes { get; set; }
        public virtual ICollection<Token> Tokens { get; set; }
        public virtual ICollection<CardReader> CardReaders { get; set; }

        public TokenModel Wrap()
        {
            if (m_Wrapped)
            {
                return this;
            }
            // The copy takes scalar fields only; Tokens and CardReaders keep the empty sets from
            // the constructor.
            TokenModel wrappedTokenModel = new TokenModel()
            {
                m_Wrapped = true,
                GlobalId = GlobalId,
                Id = Id,
                TokenTypeId = TokenTypeId,
                Enabled = Enabled,
                Name = Name,
                Description = Description,
                Memory = Memory,
                AdditionalFeatures = AdditionalFeatures,
                CaseTypeId = CaseTypeId,
                ColorId = ColorId,
                VisualCode = VisualCode,
            };

            // Для оптимизации из AppletTypes метод возвращает Array - это переопределение не сериализует коллекцию по ссылке
            // Выходим по условию
            if (AppletTypes != null)
            {
                wrappedTokenModel.AppletTypes = AppletTypes.ToArray().Wrap();
            }

            return wrappedTokenModel;
        }

        /// <summary>
        /// Converts TokenTypeId to and from the TokenType enum by a plain cast.
        /// </summary>
        public TokenType TokenType { get { return ( TokenType ) TokenTypeId; } set { TokenTypeId = ( int ) value; } }

        /// <summary>
        /// Built once when the type is initialised, unlike the lazily locked lists of Token and
        /// TokenDocument; Name is the default sort.
        /// </summary>
        public static readonly SortPropertyInfo[] SortParameters = new[]
        {
            new SortPropertyInfo( nameof( Name ), Messages.I_EAP_COMMON_NAME ) { DefaultSort = true },
            new SortPropertyInfo( nameof( Description ), Messages.I_EAP_COMMON_DESCRIPTION ),
            new SortPropertyInfo( nameof( CaseTypeId ), Messages.I_EAP_COMMON_TOKEN_MODEL_CASE_TYPE ),
            new SortPropertyInfo( nameof( Enabled ), Messages.I_EAP_COMMON_TOKEN_MODEL_ENABLED ),
            new SortPropertyInfo( nameof( GlobalId ), Messages.I_EAP_COMMON_ID )
        };

        public string Color
        {
            get
            {
                // A null ColorId yields an empty string, not null.
                if ( ColorId == null )
                {
                    return string.Empty;
                }

                var colorInteger = ( int ) ColorId;
                // ColorId is compared with each named colour's ARGB value, and the first match
                // returns its localised name. For example, opaque Red is 0xFFFF0000, which is
                // -65536 as an int.
                if ( System.Drawing.Color.Red.ToArgb() == ColorId )
                {
                    return MelmeLin.Admin.Interfaces.Localization.Messages.I_EAP_COMMON_TOKEN_MODEL_RED;
                }
                else
                {
                    if ( System.Drawing.Color.Blue.ToArgb() == colorInteger )
                    {
                        return MelmeLin.Admin.Interfaces.Localization.Messages.I_EAP_COMMON_TOKEN_MODEL_BLUE;
                    }
                    else
                    {
                        if ( System.Drawing.Color.Black.ToArgb() == colorInteger )
                        {
                            return MelmeLin.Admin.Interfaces.Localization.Messages.I_EAP_COMMON_TOKEN_MODEL_BLACK;
                        }
                        else
                        {
                            if ( System.Drawing.Color.Yellow.ToArgb() == colorInteger )
                            {
                                return MelmeLin.Admin.Interfaces.Localization.Messages.I_EAP_COMMON_TOKEN_MODEL_YELLOW;
                            }
                            else
                            {
                                if ( System.Drawing.Color.Green.ToArgb() == colorInteger )
                                {
                                    return MelmeLin.Admin.Interfaces.Localization.Messages.I_EAP_COMMON_TOKEN_MODEL_GREEN;
                                }
                                else
                                {
                                    if ( System.Drawing.Color.White.ToArgb() == colorInteger )
                                    {
                                        return MelmeLin.Admin.Interfaces.Localization.Messages.I_EAP_COMMON_TOKEN_MODEL_WHITE;
                                    }
                                    else
                                    {
                                        // Unmatched values fall back to "#" plus the decimal
                                        // number, not hex, e.g. 255 gives "#255".
                                        return "#" + ColorId.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any other TokenType, including a value with no named member, gives false.
        /// </summary>
        public bool IsOtpTokenType
        {
            get
            {
                // Only these token types count as OTP types; any new OATH-capable type has to
                // be added here as well.
                return TokenType == MelmeLin.Common.Tokens.TokenType.OTP ||
                    TokenType == MelmeLin.Common.Tokens.TokenType.HardwareOTP ||
                    TokenType == MelmeLin.Common.Tokens.TokenType.SoftwareOTP;
            }
        }

        [SuppressMessage( "Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Данный метод необходим для нормальной работы ItemsSource=\"{Binding}\" ToolTip=\"{Binding}\"" )]
        public override string ToString()
        {
            // Returns Name as it stands, so a null Name makes ToString return null.
            return Name;
        }
    }
}
