namespace Clients.General.Enums
{
    /// <summary>
    /// Chooses whether RestClientExtensions.Write reports or logs an exception itself.
    /// </summary>
    public enum HandlingType
    {
        /// <summary>
        /// Not handled here
        /// </summary>
        None,

        /// <summary>
        /// Handled by the common logging of the extensions
        /// </summary>
        Common
    }
}
