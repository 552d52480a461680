namespace Saber.Web
{
    public static class Common
    {
        /// <summary>
        /// ":port" of the resource download address; empty for the default port 80.
        /// </summary>
        public static string urlPort = "";
    }
}
