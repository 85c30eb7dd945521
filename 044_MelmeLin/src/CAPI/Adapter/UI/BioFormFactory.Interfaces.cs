/*
 * Declares the finger-selection behaviour, by number or by EFinger, its start/stop extension for
 * fingerprint controls, and the factory that creates enrollment and authentication forms,
 * optionally carrying a predefined PIN value.
 */
using MelmeLin.Common.Bio;
using MelmeLin.CAPI.Adapter.UI;
using Aladdin.GUI;
using Aladdin.CAPI;
using MelmeLin.Common.Tokens;
using SYRERIX.Common;
using System.Windows.Forms;

namespace MelmeLin.CAPI.Adapter.UI
{
    public interface ISelectFingerBehavior
    {
        void SelectFinger(int fingerNumber);
        void SelectFinger(EFinger finger);
    }

    public interface IFingePrintsControlBehavior : ISelectFingerBehavior
    {
        void Start();
        void Stop();
    }

    public interface IBioFormFactory
    {
        string PredefinedPinValue { get; set; }

        FingerPrintsEnrollForm CreateEnrollForm(int fingerNumber);
        FingerPrintsEnrollForm CreateEnrollForm();
        FingerPrintsAuthForm CreateAuthForm(IFingerInfo[] fingers, AuthFactorType authType, bool bioIsLocked = false);
    }
} // namespace MelmeLin.CAPI.Adapter.UI
