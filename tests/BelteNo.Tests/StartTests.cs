/*
 * Checks what a fresh start shows with no credentials, as an agent and as another user, and what
 * the Help, Setup and SOS tabs do for an agent, waiting for the screen lines the platform writes
 * to the console.
 */
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using static BelteNo.Tests.Phone;

namespace BelteNo.Tests
{
    public class StartTests
    {
        [Fact]
        public void Without_saved_credentials_the_login_page_shows()
        {
            Start();

            See("[screen] Login");
            Assert.IsType<Login>(Shown);
        }

        [Fact]
        public void An_agent_gets_info_and_clienti_first()
        {
            Start(Agent);

            See("[screen] TabbedPageMenu (Info, Clienti, SOS, Help, Setup)");
            Assert.IsType<TabbedPageMenu>(Shown);
        }

        [Fact]
        public void Other_users_get_sos_help_and_setup()
        {
            Start("lucia\nverdi2026\n21\nC\n");

            See("[screen] TabbedPageMenu (SOS, Help, Setup)");
            // See has already waited for the tab menu, so a login screen line would be in the
            // captured text by now.
            Assert.False(Saw("[screen] Login"));
        }

        [Fact]
        public void The_help_tab_shows_the_five_steps()
        {
            Start(Agent);

            var help = Tab<HelpPage>();

            // Labels joins the visible non-empty label texts with |, so "|3|" only matches a label
            // whose whole text is 3 lying between two others.
            var steps = Labels(help);
            Assert.Contains("COME FUNZIONA SOS KARMA:", steps);
            foreach (var step in new[] { "1", "2", "3", "4", "5" })
                Assert.Contains("|" + step + "|", steps);
            Assert.Contains("Premilo per inviare il messaggio.", steps);
        }

        [Fact]
        public void Setup_greets_the_user_and_logout_forgets_the_credentials()
        {
            Start(Agent);
            var setup = Tab<ModificaCredenziali>();

            Assert.Equal("Benvenuto mario,", Named<Label>(setup, "benvenuto").Text);
            Assert.Equal("6", Named<Label>(setup, "n_vers").Text);

            Tap(setup, "Logout");

            // Logout deletes the file rather than emptying it, so the next start shows the login
            // page.
            Assert.False(File.Exists(GlobalVariables.filePath));
            Assert.IsType<Login>(Shown);
        }

        [Fact]
        public void Sos_records_plays_and_deletes_the_message()
        {
            Start(Agent);
            var sos = Tab<MainPage>();

            Tap(Named<Button>(sos, "rec"));
            // The audio file exists as soon as recording starts and only holds data after stop.
            Assert.True(File.Exists(GlobalVariables.AndroidAudioFilePath));
            Tap(Named<Button>(sos, "stop_rec"));
            Assert.True(new FileInfo(GlobalVariables.AndroidAudioFilePath).Length > 0);
            Assert.True(Named<Button>(sos, "send_rec").IsVisible);

            Tap(Named<Button>(sos, "play_rec"));
            // The player line carries the file's size in bytes, so the expected text is built from
            // it.
            See("[player] playing " + new FileInfo(GlobalVariables.AndroidAudioFilePath).Length + " bytes");

            Tap(Named<Button>(sos, "delete_rec"));
            Assert.False(File.Exists(GlobalVariables.AndroidAudioFilePath));
            Assert.True(Named<Button>(sos, "rec").IsVisible);
        }
    }
}
