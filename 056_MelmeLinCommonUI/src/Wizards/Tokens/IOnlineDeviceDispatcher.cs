/*
 * Provides wrapped lists of tokens, card readers and token models, plus a status. StatusChanged
 * lets listeners react without polling GetStatus, and Refresh requests new data.
 */
using System;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Admin.Interfaces.Entities.CardReaders;
using MelmeLin.Admin.Interfaces.Entities.Tokens;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    public interface IOnlineDeviceDispatcher
    {
        event EventHandler StatusChanged;
        OnlineDeviceDispatcherStatus GetStatus();
        TokenModel[] GetTokenModels();
        List<PhysicalTokenWrapper> GetTokens();
        List<CardReaderWrapper> GetCardReaders();
        void Refresh();
    }
}
