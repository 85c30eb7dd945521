using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Aladdin.CAPI;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI.SCard.PCSC;
using log4net;

namespace Aladdin.CAPI.SCard.ApduServices
{
    /// <summary>
    /// Reads the production data of the card (GlobalPlatform CPLC, tag 9F7F) from the issuer
    /// security domain that BaseModelVerifier selects. Stays internal to the assembly.
    /// </summary>
    class eTokenISDReadHelper
    {
        // select ISD applet
        internal static readonly byte[] SelectIsd = { 0x00, 0xA4, 0x04, 0x00, 0x07, 0xA0, 0x00, 0x00, 0x01, 0x51, 0x00, 0x00 };
        // GET DATA of card production life cycle data
        internal static readonly byte[] GetCplc = { 0x80, 0xCA, 0x9F, 0x7F, 0x00 };
        // size of CPLC data
        internal const int CplcSize = 0x2A;

        /// <summary>
        /// selects the ISD and returns the 42 bytes of CPLC data; the answer must start with
        /// tag 9F 7F and length 2A
        /// </summary>
        internal static byte[] ReadCplc(IReaderSession session)
        {
            return ReadCplc(new CardSenderHolder(session));
        }

        internal static byte[] ReadCplc(CardSenderHolder sender)
        {
            sender.Transmit(SelectIsd);
            byte[] data = sender.Transmit(GetCplc);
            if (data.Length < 3 + CplcSize || data[0] != 0x9F || data[1] != 0x7F || data[2] != CplcSize)
                throw new TagNotFoundException(null);
            byte[] cplc = new byte[CplcSize];
            Array.Copy(data, 3, cplc, 0, CplcSize);
            return cplc;
        }

        /// <summary>
        /// IC serial number (CPLC bytes 12-15) as upper hex, e.g. "1234ABCD"
        /// </summary>
        internal static string Serial(byte[] cplc)
        {
            byte[] serial = new byte[4];
            Array.Copy(cplc, 12, serial, 0, 4);
            return new SoapHexBinary(serial).ToString();
        }

        /// <summary>
        /// IC fabrication date (CPLC bytes 10-11, BCD "YDDD": last digit of the year and day of
        /// the year), taken in the latest such year not after the current one; 0000 means no date
        /// and gives the default DateTime
        /// </summary>
        internal static DateTime ProductionDate(byte[] cplc)
        {
            if (cplc[10] == 0 && cplc[11] == 0)
                return new DateTime(0);
            int y = cplc[10] >> 4, d1 = cplc[10] & 0x0F, d2 = cplc[11] >> 4, d3 = cplc[11] & 0x0F;
            int day = d1 * 100 + d2 * 10 + d3;
            if (y > 9 || d1 > 9 || d2 > 9 || d3 > 9 || day < 1 || day > 366)
                throw new ProductionDateException(null);
            int year = DateTime.Today.Year - ((DateTime.Today.Year - y) % 10 + 10) % 10;
            if (day > (DateTime.IsLeapYear(year) ? 366 : 365))
                throw new ProductionDateException(null);
            return new DateTime(year, 1, 1).AddDays(day - 1);
        }

        /// <summary>
        /// unique data of the token: the IC serial number and the fabrication date of the CPLC,
        /// the tag is the model name
        /// </summary>
        internal static ITokenUniqueData ReadUniqueData(IReaderSession session, ITokenModel model)
        {
            try
            {
                byte[] cplc = ReadCplc(session);
                return new CUniqueData(Serial(cplc), ProductionDate(cplc), model == null ? null : model.Name());
            }
            catch (Exception e)
            {
                throw new UniqueIdReadException(e);
            }
        }
    }
}
