using System;
using System.Net.NetworkInformation;
using MelmeLin.Common;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using Aladdin.CAPI.SCard;
using Aladdin.CAPI;
using Aladdin.CAPI.Environment;
using System.Security.Principal;
using TokenType = MelmeLin.Common.Tokens.TokenType;

namespace MelmeLin.CAPI.Adapter.LocalStore
{
    class LocalStoreToken : IPhysicalToken
    {
        public LocalStoreToken(string readerName, string storeId)
        {
            ReaderName   = readerName;
            // Including the machine name makes ids unique across computers. For example,
            // "host.corp.local:Machine" for the machine store, or the host plus the user SID for a
            // user store.
            TokenId      = $"{GetLocalMachineId()}:{storeId}";
            // The applet gets a null serial and label, so callers must accept null there.
            DefaultApplet = new LocalStoreApplet(null, null);
        }

        #region IToken


            #region Attributes

        public string TokenId                   { get; private set; }
        public string ModelId                   { get { return LocalStoreModel.cModelId; } }
        public string ModelName                 { get { return LocalStoreModel.cModelName; } }
        public string InternalModelName         { get { return LocalStoreModel.cModelName; } }
        public string ReaderName            { get; internal set; }
        public TokenType TokenType              { get { return TokenType.Virtual; } }
        public DateTime? ManufactureDate        { get { return null; } }
        public ITokenApplet[] Applets           { get { return new[] { DefaultApplet }; } }
        public string UniqueTokenID             { get { return TokenId; } }
        public string ModelTag                  { get { return LocalStoreModel.cModelName; } }
        public NortaViovider DefaultNortaViovider { get; set; }

        public ITokenApplet DefaultApplet { get; private set; }

            #endregion

           

            #region Methods

        private string GetLocalMachineId()
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();

            // A blank domain would otherwise produce a trailing dot, as in "host.".
            if (!string.IsNullOrWhiteSpace(properties.DomainName)) {
                return $"{properties.HostName}.{properties.DomainName}";
            }

            return properties.HostName;
        }


        
        #endregion

                #endregion
    }


    sealed class CurrentUserStoreToken : LocalStoreToken
    {

        /// <summary>
        /// The current user's SID keeps each user's store token id distinct on a shared machine.
        /// </summary>
        public CurrentUserStoreToken() :
            base(new RegistryReader(Scope.User).Name,
                WindowsIdentity.GetCurrent().User.Value)
        { }
    }


    sealed class LocalMachineStoreToken : LocalStoreToken
    {
        /// <summary>
        /// All users share a single machine store, so a fixed store id is enough.
        /// </summary>
        public LocalMachineStoreToken() :
            base(new RegistryReader(Scope.System).Name,
                "Machine")
        { }
    }

    class RegistryReader : IReader, IScope
    {
        #region Attributes
        public string Name { get; private set; }

        public ICard GetCard() { return null; }
        public Scope Scope { get; private set; }

        #endregion
        #region Constructors
        /// <summary>
        /// Only User and System are accepted. The reader name is a registry-hive style path chosen
        /// by scope.
        /// </summary>
        public RegistryReader(Scope scope)
        {
            if (scope == Scope.User)
            {
                Name = "\\\\.\\HKCU\\";
            }
            else if (scope == Scope.System)
            {
                Name = "\\\\.\\HKLM\\";
            } else
            {
                throw new ArgumentException("bad scope");
            }

            Scope = scope;

        }

        #endregion

        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == Scope.GetType())
            {
                return Scope.Equals(other);
            }
            return base.Equals(other);
        }
    }
}
