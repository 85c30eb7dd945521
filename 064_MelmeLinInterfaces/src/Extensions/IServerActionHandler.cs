using System.ServiceModel;
using SYRERIX.Common.Host.Interfaces;
using MelmeLin.Admin.Interfaces.Commands;
using MelmeLin.Common.SDKBase;

namespace MelmeLin.Interfaces.Extensions
{
    /// <summary>
    /// Обработчик серверного события
    /// </summary>
    /// <remarks>
    /// В контексте работы хоста методы всегда выполняются в контексте транзакции
    /// </remarks>
    public interface IServerActionHandler
    {
        /// <summary>
        /// Название команды(-ы), которая обрабатывается отдельным обработчиком
        /// </summary>
        string CommandName { get; } // : format{command,command, ... , command}

        /// <summary>
        /// Выполнить задачу
        /// </summary>
        /// <param name="context">Контекст выполнения обработчика</param>
        /// <param name="commandArgs">Аргументы команд, с заполненными данными в случае если эти команды выполняются в Hub-е, а не в AS-е
        /// </param>
        /// <returns>Результат выполнения команд</returns>
        [FaultContract(typeof(FaultInf))]
        [OperationContract]
        ServerActionResultBase Execute(ICommandContext context, ServerActionArgsBase commandArgs);
    }
}
