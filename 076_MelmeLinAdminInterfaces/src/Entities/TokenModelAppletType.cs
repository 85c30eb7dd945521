using System.Data.Common;
using MelmeLin.Admin.Interfaces.DataObject;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Для биндинга отношения многие ко многим в базе может использоваться объект TokenModelAppletType (Entity Framework 4.1.20621.0)
    /// Однако, в силу корректности существующего биндинга, данный подход не используется - представлен для истории.
    /// </summary>
    public class TokenModelAppletType : IDbDataReaderBindable
    {
        /// <summary>
        /// Link row between a token model and an applet type; Bind reads both ids from the current
        /// reader row by column name.
        /// </summary>
        public int TokenModelId { get; set; }

        public int AppletTypeId { get; set; }

        public void Bind( DbDataReader rec )
        {
            TokenModelId = SqlReaderBindingHelper.GetT<int>( rec, "TokenModelId" );
            AppletTypeId = SqlReaderBindingHelper.GetT<int>( rec, "AppletTypeId" );
        }
    }
}
