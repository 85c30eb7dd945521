/*
 * Starts the application: loads a crypto environment from a configuration file, adds PKCS12 and
 * PBE providers to its provider list, and runs the containers form with them, showing any failure
 * in an error dialog.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using Aladdin.GUI;
using Aladdin.CAPI.GUI;

using Aladdin.CAPI.PKCS12;
using Aladdin.CAPI.PBE;

////////////////////////////////////////////////////////////////////////////////
// Модуль входа в приложение.

namespace Aladdin.CAPI
{
internal static class Entry
{	
    /// <summary>
    /// WinForms needs a single-threaded apartment on the UI thread for COM-based controls and
    /// dialogs.
    /// </summary>
    [STAThread]
    static void Main() 
    {   
        try
        {
            // конфигурация окружения
            var environment = new CryptoEnvironment(
                "Aladdin.CAPI.Store.config", null);

            // дополнительные провайдеры
            var providers = new List<IProvider>(
                environment.Factories.Providers.Values);
            {
                // провайдеры PKCS12 и PBE
                providers.Add(new Aladdin.CAPI.PKCS12.Provider(environment.Factories));
                // The list is a copy of the environment's providers, so these additions leave the
                // factories' own collection unchanged.
                providers.Add(new Aladdin.CAPI.PBE.Provider(environment.Factories));
            }

            // стиль интерфейса
            Application.EnableVisualStyles();

            // главная форма приложения
            Application.Run(new ContainersForm(environment, null, providers));
        }
        catch (Exception e) 
        {
            // вывести сообщение об ошибке
            ErrorDialog.Show("CAPI", e);
        }
    }
}
}
