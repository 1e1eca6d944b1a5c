/*
 * Checks an app permission through the Permissions plugin and, when it is not granted, offers the
 * user a way to the app settings. On iOS a Denied status goes straight to the settings alert
 * without a new request; elsewhere the permission is requested and the alert appears only if the
 * result is still not Granted. The status returned is the last one read, with no re-check after
 * the settings page is opened.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PCLStorage;
using Plugin.Connectivity;

namespace BelteNo {
    /// <summary>
    /// Funzioni di utilità generate
    /// </summary>
    public static class Utils {

        /// <summary>
        /// Controllo permessi dell'applicativo
        /// </summary>
        /// <param name="permission">Tipologia permesso da controllare</param>
        /// <returns>Stato della richiesta dei permessi</returns>
        public static async Task<PermissionStatus> CheckPermissions(Permission permission) {

            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            if (Device.RuntimePlatform == "iOS" && permissionStatus == PermissionStatus.Denied) {
                // The null-conditional chain yields null when there is no current application or
                // main page, so no prompt is shown and the status is returned as is.
                var alertResult = Application.Current?.MainPage?.DisplayAlert(
                    "Accesso al MICROFONO e alla MEMORIA richiesto",
                    "Per questa funzionalità devi autorizzare l'accesso al MICROFONO e alla MEMORIA. \n\nPremi 'IMPOSTAZIONI', accedi ad 'AUTORIZZAZIONI' e attiva il MICROFONO e la MEMORIA.",
                    "Impostazioni",
                    "Forse dopo");
                if (alertResult == null) {
                    return permissionStatus;
                }
                // DisplayAlert resolves to true when the first button, "Impostazioni", is pressed.
                if (await alertResult) {
                    CrossPermissions.Current.OpenAppSettings();
                }

                return permissionStatus;
            }

            if (permissionStatus != PermissionStatus.Granted) {

                var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                // If the request result has no entry for this permission, the status from the
                // check is kept.
                if (!results.ContainsKey(permission)) {
                    return permissionStatus;
                }

                // The requested status replaces the checked one, so a refusal turns, for example,
                // Unknown into Denied.
                permissionStatus = results[permission];

                if (results[permission] != PermissionStatus.Granted) {
                    var alertResult = Application.Current?.MainPage?.DisplayAlert(
                        "Accesso al MICROFONO e alla MEMORIA richiesto",
                        "Per questa funzionalità devi autorizzare l'accesso al MICROFONO e alla MEMORIA. \n\nPremi 'IMPOSTAZIONI', accedi ad 'AUTORIZZAZIONI' e attiva il MICROFONO e la MEMORIA.",
                        "Impostazioni",
                        "Forse dopo");
                    if (alertResult == null) {
                        return permissionStatus;
                    }
                    if (await alertResult) {
                        CrossPermissions.Current.OpenAppSettings();
                    }

                    return permissionStatus;
                }
            }

            // Reached when the permission was already Granted or the request granted it.
            return permissionStatus;
        }
    }
}
