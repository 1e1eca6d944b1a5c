/*
 * Exercises login, SOS sending, connectivity and permission flows end to end through Phone. Each
 * test begins with a fresh Start, so the credentials file, flight mode, permission answers and
 * captured console text from earlier tests don't carry over. Alerts are checked by waiting for the
 * text the platform writes to the console, and pages through the shown page or named controls.
 * Tests that need the web service down wrap their steps in WithoutServer, which starts it again
 * even when an assertion throws.
 */
using System.IO;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xunit;
using static BelteNo.Tests.Phone;

namespace BelteNo.Tests
{
    public class ServiceTests
    {
        /// <summary> A fresh start with no saved credentials, and a login on the page that shows. </summary>
        static void LogIn(string username, string password)
        {
            // Start with no argument deletes the credentials file, so the login page is what
            // shows.
            Start();
            var login = Shown;
            Type(login, "username", username);
            Type(login, "password", password);
            Tap(login, "Login");
        }

        [Fact]
        public void Login_with_right_credentials_saves_them_and_shows_the_tabs()
        {
            LogIn("mario", "rossi2026");

            WaitFor(() => Shown is TabbedPageMenu, "tab menu");
            Assert.Equal("Info", Ui(() => ((TabbedPage)Shown).Children[0].Title));
            // The four saved lines are exactly what Start(Agent) writes, so a successful login
            // leaves the same file a returning agent starts with.
            Assert.Equal(new[] { "mario", "rossi2026", "7", "A" }, File.ReadAllLines(GlobalVariables.filePath));
        }

        [Fact]
        public void Login_with_a_wrong_password_is_refused()
        {
            LogIn("mario", "wrong");

            See("[alert] Attenzione: User e/o Password sbagliate [OK]");
            Assert.IsType<Login>(Shown);
            // The refused login leaves an empty credentials file, not a missing one: ReadAllText
            // would throw if the file were gone.
            Assert.Equal("", File.ReadAllText(GlobalVariables.filePath));
        }

        /// <summary>
        /// Starts as the agent unless other credentials are given, then records and stops on the
        /// SOS tab, returning the page with a finished recording ready to send.
        /// </summary>
        static MainPage Record(string credentials = null)
        {
            Start(credentials ?? Agent);
            var sos = Tab<MainPage>();
            Tap(Named<Button>(sos, "rec"));
            Tap(Named<Button>(sos, "stop_rec"));
            return sos;
        }

        [Fact]
        public void Sos_sends_the_recording_with_the_users_credentials()
        {
            var sos = Record();

            Tap(Named<Button>(sos, "send_rec"));

            See("[alert] Inviato: Il messaggio è arrivato a destinazione [OK]");
            var stored = Received("mario");
            Assert.EndsWith("AudioFile.mp4", stored);
            // Received picks the newest file in the user's folder by name, and it must match the
            // recorded audio byte for byte.
            Assert.Equal(File.ReadAllBytes(GlobalVariables.AndroidAudioFilePath), File.ReadAllBytes(stored));
            Assert.True(Named<Button>(sos, "rec").IsVisible);
        }

        [Fact]
        public void Sos_send_without_the_server_shows_an_error()
        {
            var sos = Record();
            WithoutServer(() =>
            {
                Tap(Named<Button>(sos, "send_rec"));

                See("[alert] Errore: Il messaggio NON è arrivato a destinazione [OK]");
                // After the failure the send button stays visible, so the user can try again once
                // the service is back.
                Assert.True(Named<Button>(sos, "send_rec").IsVisible);
            });
        }

        [Fact]
        public void Sos_send_refused_by_the_server_shows_an_error()
        {
            // The password saved on the phone is no longer the one the service holds.
            var sos = Record("lucia\nverdi2025\n21\nC\n");

            Tap(Named<Button>(sos, "send_rec"));

            See("[alert] Errore: Il messaggio NON è arrivato a destinazione [OK]");
            // Saw reads the text captured since Start without waiting; See has already waited for
            // the error, so any success alert would be in that text by now.
            Assert.False(Saw("[alert] Inviato"));
        }

        [Fact]
        public void Sos_stop_after_a_recording_that_could_not_start_does_not_crash()
        {
            Start(Agent);
            // Set after Start, which resets the permission answers.
            CrossPermissions.Current.Answer = PermissionStatus.Denied;
            var sos = Tab<MainPage>();

            Tap(Named<Button>(sos, "rec"));
            Tap(Named<Button>(sos, "stop_rec"));

            Assert.True(Named<Button>(sos, "play_rec").IsVisible);
        }

        [Fact]
        public void Login_without_the_server_shows_an_error()
        {
            WithoutServer(() =>
            {
                LogIn("mario", "rossi2026");

                See("[alert] Errore: Servizio non disponibile [OK]");
                Assert.IsType<Login>(Shown);
            });
        }

        [Fact]
        public void Offline_the_connection_watch_shows_internet_non_disponibile_until_online()
        {
            Start(Agent);
            // Set after Start, which turns flight mode off.
            CrossConnectivity.Current.FlightMode = true;

            WaitFor(() => Application.Current.MainPage.Navigation.ModalStack.Count == 1, "Internet non disponibile page");
            var offline = Ui(() => Application.Current.MainPage.Navigation.ModalStack[0]);
            Assert.IsType<InternetNonDisponibilePage>(offline);
            Tap(offline, "Aggiorna pagina");
            // While still offline, refreshing only shows an alert and the modal page stays open.
            See("[alert] : Nessuna connessione internet attiva [OK]");

            CrossConnectivity.Current.FlightMode = false;
            Tap(offline, "Aggiorna pagina");
            WaitFor(() => Application.Current.MainPage.Navigation.ModalStack.Count == 0, "page closed");
        }

        [Fact]
        public void A_refused_permission_offers_the_settings()
        {
            Start(Agent);
            CrossPermissions.Current.Answer = PermissionStatus.Denied;

            Tab<MainPage>();

            See("[alert] Accesso al MICROFONO e alla MEMORIA richiesto: ");
            See("[Impostazioni]");
            // Exactly one opening of the settings is expected from the alert.
            Assert.Equal(1, CrossPermissions.Current.SettingsOpened);
        }
    }
}
