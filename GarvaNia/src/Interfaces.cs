namespace GarvaNia
{
    /// <summary>
    /// Dirección base de los ficheros locales de la app; la da cada plataforma.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }

    /// <summary>
    /// Envía un texto por WhatsApp desde la plataforma.
    /// </summary>
    public interface IWhatsApp
    {
        void SendText(string phoneNumber, string text);
    }

    /// <summary>
    /// Registra en la plataforma las etiquetas de las notificaciones.
    /// </summary>
    public interface IUpdateNotifications
    {
        bool Update(string[] tags);
    }
}
