/*
 * Runs a two-round challenge-response token authentication over a WS-Trust channel, reusing one
 * request object for both rounds. The first Issue asks for a random challenge; the reply's token
 * data is deserialized and handed to the token authenticator, whose answer is serialized into the
 * second Issue. The reply to that round must parse as true, otherwise the attempt throws. Any
 * reply whose state property reports Error throws, with that reply's data as the message. The
 * security token from the second round is what the caller gets back.
 */
using System;
using System.IdentityModel.Tokens;
using MelmeLin.Common;
using MelmeLin.Common.ClaimsIdentity;
using MelmeLin.Common.Exceptions;
using MelmeLin.Common.Tokens.Authentication;
using Microsoft.IdentityModel.Protocols.WSTrust;

namespace MelmeLin.Transport.STS
{
    public class StsClientTokenAuthProcessor
    {
        private IStsClientTokenAuthentication m_tokenAuthenticator;
        private WSTrustChannel m_channel;
        private RequestSecurityToken m_request;

        public StsClientTokenAuthProcessor(IStsClientTokenAuthentication tokenAuthenticator,
                                           WSTrustChannel channel,
                                           RequestSecurityToken request)
        {
            m_tokenAuthenticator = tokenAuthenticator;
            m_channel = channel;
            m_request = request;
        }

        /// <summary>
        /// The optional handler sees the second response, and only after verification passed.
        /// </summary>
        public SecurityToken Process(Action<RequestSecurityTokenResponse> additionalHandler = null)
        {
            RequestSecurityTokenResponse response = null;
            var state = StsTokenAuthenticationState.ClientRequestRandom;
            // The first round carries empty data; only the state asks for a challenge.
            var data = string.Empty;

            SetProperties(m_request, state, data);

            m_request.Context = "Token authentication";

            // The token returned by this first round is not kept.
            m_channel.Issue(m_request, out response);
            CheckException(response);

            data = response.Properties[JmsClaimsUserAccountIdentity.TokenAuthenticationData].ToString();

            // Turns the token data text back into the challenge object, using the same helper
            // family that serializes the answer below.
            StsGetRandomResult random = BinarySerializationHelpers.DeserializeString<StsGetRandomResult>(data);
            StsRandomClientResponse clientResponse = m_tokenAuthenticator.GenerateResponse(random);

            state = StsTokenAuthenticationState.ClientRequestVerify;
            data = BinarySerializationHelpers.SerializeString(clientResponse);

            // Overwrites both properties set for the first round, since the request object already
            // holds both keys.
            SetProperties(m_request, state, data);

            m_request.Context = "Token authentication";
            var issueToken = m_channel.Issue(m_request, out response);
            CheckException(response);

            data = response.Properties[JmsClaimsUserAccountIdentity.TokenAuthenticationData].ToString();
            // The text must be a boolean word such as True or False in any letter case; any other
            // text makes Convert throw a FormatException.
            var verifyResult = System.Convert.ToBoolean(data);
            
            if(!verifyResult)
            {
                throw new StsTokenAuthenticationException("Verify faild");
            }

            if(additionalHandler != null)
            {
                additionalHandler(response);
            }

            return issueToken;
        }

        private void CheckException(RequestSecurityTokenResponse response)
        {
            StsTokenAuthenticationState state;
            // A state text that does not parse as the enum is not treated as an error, so that
            // reply passes on.
            if (System.Enum.TryParse(response.Properties[JmsClaimsUserAccountIdentity.CryptoParameter].ToString(), out state)
                && state == StsTokenAuthenticationState.Error)
            {
                throw new StsTokenAuthenticationException(response.Properties[JmsClaimsUserAccountIdentity.TokenAuthenticationData].ToString());
            }
        }
        /// <summary>
        /// Adds each key on first use and overwrites it afterwards, so the same object can carry
        /// both rounds; the object passed in here is the request.
        /// </summary>
        private void SetProperties(Microsoft.IdentityModel.OpenObject response, StsTokenAuthenticationState state, string data)
        {
            if (!response.Properties.ContainsKey(JmsClaimsUserAccountIdentity.CryptoParameter))
            {
                response.Properties.Add(JmsClaimsUserAccountIdentity.CryptoParameter, state.ToString());
            }
            else
            {
                response.Properties[JmsClaimsUserAccountIdentity.CryptoParameter] = state.ToString();
            }

            if (!response.Properties.ContainsKey(JmsClaimsUserAccountIdentity.TokenAuthenticationData))
            {
                response.Properties.Add(JmsClaimsUserAccountIdentity.TokenAuthenticationData, data);
            }
            else
            {
                response.Properties[JmsClaimsUserAccountIdentity.TokenAuthenticationData] = data;
            }
        }
    }
}
