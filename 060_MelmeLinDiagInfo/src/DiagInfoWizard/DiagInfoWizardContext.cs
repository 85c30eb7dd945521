/*
 * Holds the state shared by the diagnostic wizard's pages: the app configurations passed at
 * construction, a DiagEngine created with them, installed app info, the output path that
 * FileSelectionPage validates and stores, and the step results that SaveLogPage writes into a
 * report.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MelmeLin.DiagInfo.Diagnostics;
using MelmeLin.DiagInfo.Diagnostics.Interfaces;
using SYRERIX.WizardFramework;

namespace MelmeLin.DiagInfo.DiagInfoWizard
{
    /// <summary>
    /// Класс контекста мастера диагностики
    /// </summary>
    [ExcludeFromCodeCoverage]
    class DiagInfoWizardContext : WizardContext
    {
        /// <summary>
        /// Created once in the constructor and never replaced, since the setter is private.
        /// </summary>
        public DiagEngine DiagEngine
        {
            get;
            private set;
        }

        public DiagAppConfig[] DiagAppConfig
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the configuration and engine, this is publicly settable and stays null until
        /// something assigns it.
        /// </summary>
        public InstalledAppInfo[] InstalledAppInfo
        {
            get;
            set;
        } 

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="diagAppConfig"></param>
        public DiagInfoWizardContext(DiagAppConfig[] diagAppConfig)
        {
            DiagAppConfig = diagAppConfig;
            DiagEngine = new DiagEngine();
        }

        /// <summary>
        /// Выбранный файл для сохранения
        /// </summary>
        public string OutFileName
        {
            get;
            set;
        }

        /// <summary>
        /// Результат выполнения диагностики
        /// </summary>
        public List<DiagStepResult> StepResults
        {
            // Null until assigned; SaveLogPage iterates it directly, so it must be set before a
            // report is saved.
            get;
            set;
        }
    }
}
