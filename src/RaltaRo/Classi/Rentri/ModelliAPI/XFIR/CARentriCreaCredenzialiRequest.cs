/*
 * Request model for creating credentials. It holds subject and site identifiers, user name fields,
 * a boarding token, and nested device and app descriptions. The constructor builds the whole tree,
 * including device_info.notification_callback_parameters, so every nested object exists and every
 * string starts as "". A caller can therefore set a deep field such as
 * device_info.notification_callback_parameters.push_channel without creating the parent objects
 * first.
 */
namespace RaltaRo.Classi.Rentri.ModelliAPI.XFIR
{
    public class CARentriCreaCredenzialiRequest
    {
        public CARentriCreaCredenzialiRequest()
        {
            identificativo_soggetto = "";
            num_iscr_sito = "";
            utente_nome_cognome = "";
            utente_identificativo_altro = "";
            user_name = "";
            device_info = new DeviceInfo();
            app_info = new AppInfo();
            boarding_token = "";
        }

        public string identificativo_soggetto { get; set; }
        public string num_iscr_sito { get; set; }
        public string utente_nome_cognome { get; set; }
        public string utente_identificativo_altro { get; set; }
        public string user_name { get; set; }
        public DeviceInfo device_info { get; set; }
        public AppInfo app_info { get; set; }
        public string boarding_token { get; set; }

        /// <summary>
        /// App block of the request: four strings, all defaulting to "".
        /// </summary>
        public class AppInfo
        {
            public AppInfo()
            {
                name = "";
                package_name = "";
                version = "";
                build = "";
            }
            public string name { get; set; }
            public string package_name { get; set; }
            public string version { get; set; }
            public string build { get; set; }
        }

        /// <summary>
        /// Device block. Its own constructor creates NotificationCallbackParameters, which is why
        /// the outer constructor does not create that object itself.
        /// </summary>
        public class DeviceInfo
        {
            public DeviceInfo()
            {
                identifier = "";
                model = "";
                manufacturer = "";
                name = "";
                os_version = "";
                form_factor = "";
                type = "";
                platform = "";
                notification_callback_uri = "";
                // Assigning a new DeviceInfo to device_info also gives it a fresh parameters
                // object through this line; nothing stops a caller from later setting either
                // property to null.
                notification_callback_parameters = new NotificationCallbackParameters();
            }
            public string identifier { get; set; }
            public string model { get; set; }
            public string manufacturer { get; set; }
            public string name { get; set; }
            public string os_version { get; set; }
            public string form_factor { get; set; }
            public string type { get; set; }
            public string platform { get; set; }
            public string notification_callback_uri { get; set; }
            public NotificationCallbackParameters notification_callback_parameters { get; set; }
        }

        /// <summary>
        /// Declared beside AppInfo and DeviceInfo, but referenced only from DeviceInfo in this
        /// model.
        /// </summary>
        public class NotificationCallbackParameters
        {
            public NotificationCallbackParameters()
            {
                notification_platform = "";
                push_channel = "";
            }

            public string notification_platform { get; set; }
            public string push_channel { get; set; }
        }
    }
}
