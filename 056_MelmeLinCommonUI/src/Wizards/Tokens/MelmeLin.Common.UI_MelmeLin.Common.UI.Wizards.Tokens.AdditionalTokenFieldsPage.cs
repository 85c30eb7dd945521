/*
 * Wizard page that edits three extra token fields held in the shared wizard context. OnActive
 * copies the token's values into the text boxes. OnValidate checks the entered body and SKZI ids
 * against the server through Proxy. OnNext writes all three texts back to the token. Proxy must be
 * set before validation, since the checks call it.
 */
using System;
using System.Windows.Forms;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;
using MelmeLin.Admin.Interfaces.ServerActions;
using MelmeLin.Common.SmartList;
using SYRERIX.Common.Net35Extensions;
using SYRERIX.WizardFramework;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
  public partial class AdditionalTokenFieldsPage : CustomPage
  {
    #region Constructors

    public AdditionalTokenFieldsPage()
    {
      InitializeComponent();
      labelHint.Text = Common.UI.Localization.Messages.Wizards_AdditionalTokenFieldsPage_HintText;
      labelDescription.Text = Common.UI.Localization.Messages.Wizards_AdditionalTokenFieldsPage_DescriptionText;
    }

    #endregion

    #region Properties

    public TokenWizardContext WizardContext
    {
      get
      {
        return ((IWizard)Wizard).TokenWizardContext;
      }
    }

    public IIntegrationManagerProxy Proxy { get; set; }

    #endregion

    #region Interface implementations
    
    public override void OnActive()
    {
      base.OnActive();
      txbBodyId.Text = WizardContext.Token.BodyId;
      txbSkziId.Text = WizardContext.Token.SkziId;
      txbSziId.Text = WizardContext.Token.SziId;
      // txbSkziId's read-only state is reset from the context flag on every activation.
      txbSkziId.ReadOnly = WizardContext.IsSkziReadOnly;
    }

    #region Checkers
    public override bool OnValidate()
    {
      // The texts are read once here so all three checks compare the same values.
      var bodyId = txbBodyId.Text;
      var skziId = txbSkziId.Text;
      if (!TokenAdditionalFieldsChecker.Check(
        new[]
        {
        new TokenAdditionalFieldsChecker.CheckAdditionalFieldsParams(
          txbBodyId,
          bodyId,
          () =>
          {
            Token token;
            try
            {
              token = Proxy.Instance.GetTokenByBodyId(WizardContext.Token.TokenModelId, bodyId);
            }
            catch (System.ServiceModel.FaultException<ServiceExceptionDetail> ex)
            {
              // A container permission fault fails the check instead of throwing; any other fault
              // is rethrown.
              if (ex.Detail.ID == EAPException.E_EAP_AUTHORIZATION_MANAGER_CONTAINER_PERMISSION_ERROR)
                return false;
              else throw;
            }

            // Passes when no token has this body id, or when the one found is the token being
            // edited.
            return token == null || WizardContext.Token != null && token.Id == WizardContext.Token.Id;
          },
          Common.UI.Localization.Messages.Wizards_AdditionalTokenFieldsPage_OnValidate_TokenAlreadyRegistered),
        new TokenAdditionalFieldsChecker.CheckAdditionalFieldsParams(
          txbSkziId,
          skziId,
          () =>
          {
            Token token;
            try
            {
              token = Proxy.Instance.GetTokenBySkziId(skziId);
            }
            catch (System.ServiceModel.FaultException<ServiceExceptionDetail> ex)
            {
              if (ex.Detail.ID == EAPException.E_EAP_AUTHORIZATION_MANAGER_CONTAINER_PERMISSION_ERROR)
                return false;
              else throw;
            }

            // If the device query below raises an authorization fault, it is swallowed, leaving
            // count at 0 and cryptoDevices null.
            int count = 0;
            CryptoDevice[] cryptoDevices = null;

            try
            {
              cryptoDevices = Proxy.Instance.GetCryptoDevices(new CryptoDeviceSearchParam(0, null, true, new FilterParameter[] { new EqualFilterParameter("Number", skziId) })
              {
                IncludeDeleted = false,
                IncludeDestroyed = true,
                IncludeDisabled = true
              },
                                    new SortParameter(CryptoDevice.SortParameters[0].PropertyName, true),
                                    0, 1, out count);
            }
            catch (System.ServiceModel.FaultException<ServiceExceptionDetail> ex)
            {
              if (ex.Detail.ID != EAPException.E_EAP_AUTHORIZATION_MANAGER_ERROR)
                throw;
            }

            // An id with no token passes only when no crypto device carries that number either.
            if (token == null)
            {
              if (count == 0)
                return true;
              return false;
            }

            // For a token found, the id passes only if that token is the one being edited and
            // either no device matches or the first matching device belongs to it. Example: the
            // edited token is found, and one device has another TokenId, so count is 1, the
            // condition is false and the check fails.
            bool isTooMuchDevices = 
              count == 0 ||
                    count > 0 && cryptoDevices != null && cryptoDevices.Length != 0 && cryptoDevices[0].TokenId == WizardContext.Token.Id;

            return (WizardContext.Token != null && token.Id == WizardContext.Token.Id) && (isTooMuchDevices);
          },
          Common.UI.Localization.Messages.Wizards_AdditionalTokenFieldsPage_OnValidate_TokenWithSKZIAlreadyRegistered),
        new TokenAdditionalFieldsChecker.CheckAdditionalFieldsParams(
          txbSkziId,
          skziId,
          () =>
          {
            // A blank id skips the licence count check; otherwise the server action decides from
            // the token's applets.
            return String.IsNullOrWhiteSpace(skziId) ?
              true :
              (Proxy.Instance.ExecuteServerAction("CheckCryptoDeviceCount",
                    new CheckCryptoDeviceCountArgs
                    {
                      TokenApplets = WizardContext.Token.Applets
                    })
                            as CheckCryptoDeviceCountResult).IsValid;
          },
          Common.UI.Localization.Messages.Wizards_CryptoDeviceLicenceLimitExceeded)
        },
        this, Wizard.Text))
        return false;
      // Base validation runs only when Check returns true.
      return base.OnValidate();
    }
    #endregion

    public override void OnNext(ref int NextIndex)
    {
      // Writes the edited values back into the shared token before base.OnNext, so later pages see
      // them.
      WizardContext.Token.BodyId = txbBodyId.Text;
      WizardContext.Token.SkziId = txbSkziId.Text;
      WizardContext.Token.SziId = txbSziId.Text;
      
      base.OnNext(ref NextIndex);
    }

    #endregion
  }
}
