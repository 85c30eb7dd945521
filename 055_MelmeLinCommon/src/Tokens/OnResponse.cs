namespace MelmeLin.Common.Tokens
{
    /// <summary>
    /// Callback метод вызываемый при получения ответа токена на challenge,
    /// который он ожидает.
    /// </summary>
    /// <param name="Challenge">Строковое представление,
    /// содержащее данные запроса от доверяещего приложения.
    /// </param>
    /// <returns>Строковое представление,
    /// содержащее данные ответа заштищенной сборки.</returns>
    public delegate string OnResponse(string Challenge);
}
