using System;

namespace Aladdin.CAPI.GUI
{
    // обработчик запуска диалога задания имени и пароля
    public delegate Authentication AuthCallback(IntPtr hwnd, ContainerInfo info);
}
