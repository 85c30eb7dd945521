/*
 * Declares the authentication protocols and credential state. IAuthProtocol runs a whole sequence,
 * while the PIN, challenge-response and biometric variants split it into steps. Each step takes an
 * AuthSequenceStep callback that carries a list of INamedData name-value pairs. IAuthenticatorInfo
 * reports, for each AutheticatorTypeEnum value, whether a credential is set, its error counts and
 * its policy.
 */
using System;

namespace Aladdin.CAPI
{
    public interface IAuthProtocol
    {
        void RunSequence();
        Type SequenceType();
    }

    public interface IAuthenticatorInfo
    {
        IAutheticatorStatus GetPinStatus(AutheticatorTypeEnum authenticatorType);
        IAutheticatorPolicy GetPinPolicy(AutheticatorTypeEnum authenticatorType);
    }

    public interface IAutheticatorPolicy
    {
        bool UseUpperCaseLetters { get; }
        bool UseLowerCaseLetters { get; }
        bool UseDigits { get; }
        bool UseSpecial { get; }
        bool MustBeChanged { get; }
        uint MinLengthAddition { get; }
    }

    public interface IAutheticatorStatus
    {
        bool IsSet { get; }
        uint MaxErrorCount { get; }
        uint ErrorCount { get; }
    }

    public interface IBioSequence : IAuthProtocol
    {
        void GetRequiredFingers(AuthSequenceStep step);
        void ShowFingerUI(AuthSequenceStep step);
        void VerifyTicket(AuthSequenceStep step);
    }

    public interface IChallengeResponseSequence : IAuthProtocol
    {
        void CollectChallenge(AuthSequenceStep step);
        void ReceiveResponseUI(AuthSequenceStep step);
        void ApplyResponse(AuthSequenceStep step);
    }

    public interface IPinSequence : IAuthProtocol
    {
        void ReceivePinUI(AuthSequenceStep step);
        void ApplyPin(AuthSequenceStep step);
    }

    public interface IGenerateResponse
    {
        byte[] GetResponse();
    }

    public interface INamedData
    {
        string Name();
        string Value();
    }
}
