namespace Aladdin.CAPI.SCard.Dorsario
{
    /// <summary>
    /// Параметры формата аплета DORSARIO
    /// </summary>
    public class DorsarioFormatParams : FormatParams
    {
        /// <summary>
        /// конструктор по умолчанию
        /// </summary>
        public DorsarioFormatParams()
        {
            // Данные параметры добавляются в коллекцию в соответствии с соглашением о параметрах формата аплетов IFD-SmartCards.doc
            // 1 - User pin - пин пользователя
            // При отсутствии - "12345678"
            // В противном случае - величина secret.
            Add(new AppletFormatParam("userPIN", AppletFormatParamType.String, "12345678", null, "User pin", 4, 8));

            // 2 - Init User pin - флаг, указывающий, что параметр  'userPIN' - пользовательский ПИН, который
            // необходимо задать при форматировании токена, false - параметр содержит ПИН для аутентификации.
            // При отсутствии - true
            // В противном случае - true, если равно "Y" или "1"
            Add(new AppletFormatParam("initUserPIN", AppletFormatParamType.Boolean, "true", null, "Whether to Set user pin"));

            // 3 - Max user pin retry count - максимальное число попыток аутентификации
            // При отсутствии - 10
            // 15 - неограничено, больше 15 нельзя - не передавать.
            // В противном случае - величина secret.
            Add(new AppletFormatParam("maxUserRetryCount", AppletFormatParamType.Int, "10", null, "Max user pin retry count. 15 - unlimited", 1, 15));

            // 4 - SO pin - пин Security Officer
            // При отсутствии - "12345678"
            // null - использовать те же данные, что и для аутентификации (если их нет - то сгенерить новый пин)
            // В противном случае - величина secret.
            Add(new AppletFormatParam("soPIN", AppletFormatParamType.String, "12345678", null, "SO pin. null - use currentSOPIN", 4, 8));

            // 5 - Current SO pin - текущий пин Security Officer.
            // При отсутствии - "12345678"
            // В противном случае - величина secret.
            Add(new AppletFormatParam("currentSOPIN", AppletFormatParamType.String, "12345678", null, "Current SO pin", 4, 8));

            // 6 - Max admin pin retry count - максимальное число попыток аутентификации SO
            // При отсутствии - 10
            // 15 - неограничено, больше 15 нельзя - не передавать.
            // В противном случае - величина secret.
            Add(new AppletFormatParam("maxAdminRetryCount", AppletFormatParamType.Int, "10", null, "Max admin pin retry count. 15 - unlimited", 1, 15));

            // 7 - Label - наименование (метка) форматируемого токена
            // При отсутствии - "My Token"
            // В противном случае - величина text
            Add(new AppletFormatParam("label", AppletFormatParamType.String, "My Token", null, "Token label (32 chars max)", 1, 32));
        }
    }
}
