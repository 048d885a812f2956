/*
 * Holds shared static state: the API base address, which reads as an empty string when set to
 * null, and the current user's session, filled in by the authentication provider.
 */
using Lib_Tortatix.Login;

namespace TorneRix.Servicios
{

    public class Util
    {
        public static string UrlAPI
        {
            get
            {
                if (_UrlAPI == null)
                {
                    return "";
                }
                return _UrlAPI;
            }
            set { _UrlAPI = value; }
        }

        private static string _UrlAPI = "https://api.backoffice.example";
         public static SessionDTO SessionUsr { get; set; } = new SessionDTO();
    }
}
