using System;
using System.IO;
using System.Linq;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xunit;
using static BelteNo.Tests.Phone;

namespace BelteNo.Tests
{
    public class AgentTests
    {
        [Fact]
        public void Info_shows_the_bonus_target_and_the_promo_documents()
        {
            Start(Agent);
            var info = Tab<TargetAndPromoPage>();
            var list = Named<ListView>(info, "listView");

            // The labels and the list are filled after the service answers, so nothing is read
            // until the list has its items.
            WaitFor(() => list.ItemsSource != null, "promo list");
            // 12500 is past the first tier (10000), so the second (20000) is the target: 62%.
            Assert.Equal("12500€", Named<Label>(info, "curamount").Text);
            Assert.Equal("20000€", Named<Label>(info, "price_01").Text);
            Assert.Equal("31-12-2026", Named<Label>(info, "enddate").Text);
            Assert.Equal("(62%)", Named<Label>(info, "today_perc").Text);
            // The two columns split the row by the percentage and its remainder: 62 and 38 stars
            // add up to 100.
            Assert.Equal(new GridLength(62, GridUnitType.Star), Named<ColumnDefinition>(info, "col1").Width);
            Assert.Equal(new GridLength(38, GridUnitType.Star), Named<ColumnDefinition>(info, "col2").Width);
            Assert.Equal(new[] { "Promo inverno 2026", "Listino utensili", "Listino prezzi" }, Rows<Response_Promo>(list).Select(p => p.docdesc));
            Assert.False(Named<Label>(info, "no_promo").IsVisible);
        }

        [Fact]
        public void Info_says_so_when_the_agent_has_no_promo()
        {
            // A second account, which the assertions below expect to have no promo documents and
            // 25% of its target.
            Start("anna\nbianchi2026\n8\nA\n");
            var info = Tab<TargetAndPromoPage>();

            WaitFor(() => Named<Label>(info, "no_promo").IsVisible, "no promo notice");
            Assert.Equal("(25%)", Named<Label>(info, "today_perc").Text);
            Assert.Empty(Rows<Response_Promo>(Named<ListView>(info, "listView")));
        }

        [Fact]
        public void Info_without_the_server_shows_an_error()
        {
            WithoutServer(() =>
            {
                Start(Agent);

                // The alert line follows the stub's format "Title: Message [button]". Here the
                // title is Errore, the message is Servizio non disponibile, and the button is OK.
                See("[alert] Errore: Servizio non disponibile [OK]");
            });
        }

        [Fact]
        public void Info_offline_shows_internet_non_disponibile()
        {
            Start(Agent);
            // Flight mode makes the stub's IsConnected false. It is set only after Start, so login
            // still reaches the network and only opening the tab meets the missing connection.
            CrossConnectivity.Current.FlightMode = true;

            Tab<TargetAndPromoPage>();

            // The stub shows pushed modals, so the offline page is looked for on the modal stack.
            WaitFor(() => Application.Current.MainPage.Navigation.ModalStack.FirstOrDefault() is InternetNonDisponibilePage, "Internet non disponibile page");
        }

        [Fact]
        public void A_tapped_promo_is_downloaded_and_handed_to_a_viewer()
        {
            Start(Agent);
            var info = Tab<TargetAndPromoPage>();
            var list = Named<ListView>(info, "listView");
            WaitFor(() => list.ItemsSource != null, "promo list");

            TapRow(list, 0);

            var report = Path.Combine(AppContext.BaseDirectory, "sdcard", "report.pdf");
            See($"[intent] android.intent.action.CHOOSER \"View PDF\": android.intent.action.VIEW file://{report} application/pdf");
            var local = Path.Combine(Path.GetDirectoryName(GlobalVariables.filePath), "file1.pdf");
            // The copy handed to the viewer must match the downloaded file byte for byte and begin
            // with the PDF signature.
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(report));
            Assert.StartsWith("%PDF", File.ReadAllText(report));
            // The list has to be visible again before the next row can be tapped.
            WaitFor(() => list.IsVisible, "promo list again");

            // A document that is not a PDF keeps its own type.
            TapRow(list, 2);
            // The third promo is a spreadsheet. The shared copy becomes report.xlsx with the Excel
            // MIME type, while the chooser title stays "View PDF".
            See($"[intent] android.intent.action.CHOOSER \"View PDF\": android.intent.action.VIEW file://{Path.ChangeExtension(report, ".xlsx")} application/vnd.ms-excel");
        }

        [Fact]
        public void A_promo_that_cannot_be_downloaded_shows_an_error_and_the_list_again()
        {
            Start(Agent);
            var info = Tab<TargetAndPromoPage>();
            var list = Named<ListView>(info, "listView");
            WaitFor(() => list.ItemsSource != null, "promo list");

            WithoutServer(() =>
            {
                TapRow(list, 0);

                See("[alert] Errore: Documento non disponibile [OK]");
            });
            // After a failed download, the list comes back and the activity indicator is hidden
            // again.
            WaitFor(() => list.IsVisible && !Named<ActivityIndicator>(info, "act_ind").IsVisible, "promo list again");
        }

        [Fact]
        public void Clienti_lists_the_agents_matching_customers_from_three_characters()
        {
            Start(Agent);
            var clienti = Tab<Agent_CustomerSearchPage>();
            var list = Named<ListView>(clienti, "listView");

            // The service matches the company name case-insensitively and only among this agent's
            // customers, so "ross" finds both Rossi and Rossetti.
            Type(clienti, "customer_search", "ross");
            WaitFor(() => list.ItemsSource != null, "customer list");
            // Rossini Forniture matches too, but belongs to another agent.
            Assert.Equal(new[] { "Ferramenta Rossi Snc", "Elettro Rossetti Srl" }, Rows<Response_ListaClienti>(list).Select(c => c.cuscompany));

            Type(clienti, "customer_search", "ro");
            // With only two characters the list is emptied at once, without waiting for any
            // answer.
            Assert.Empty(Rows<Response_ListaClienti>(list));

            Type(clienti, "customer_search", "rossetti");
            WaitFor(() => list.ItemsSource != null, "customer list");
            TapRow(list, 0);

            // A screen line names the page type and, for a tabbed page, lists its children's
            // titles in order.
            See("[screen] TabbedPageMenu_InfoCliente (Info, Prodotti, Promo, Sospesi, Chiedi)");
            // The first tab carries the tapped customer as its binding context, so its id shows
            // which row was opened.
            Assert.Equal("102", Ui(() => ((Response_ListaClienti)((TabbedPage)Shown).Children[0].BindingContext).customer_id));
        }

        [Fact]
        public void Customer_info_shows_the_customer()
        {
            var tabs = OpenCustomer("Ferramenta");

            var info = Labels(Ui(() => tabs.Children[0]));

            foreach (var field in new[] { "Ferramenta Rossi Snc", "Via Roma 12, Bergamo", "035 221100", "ordini@ferramentarossi.example", "10%", "Bonifico 60 gg", "150.00", "2027-03-31" })
                Assert.Contains(field, info);
        }

        [Fact]
        public void Chiudi_cliente_on_every_customer_tab_returns_to_the_tab_menu()
        {
            foreach (var tab in new[] { 0, 1, 2, 3, 4 })
            {
                // The customer is reopened on every pass, because Chiudi Cliente leaves the
                // customer's tabs.
                var tabs = OpenCustomer("Ferramenta");
                var page = Ui(() => tabs.Children[tab]);

                Tap(page, "Chiudi Cliente");

                Assert.IsType<TabbedPageMenu>(Shown);
            }
        }

        [Fact]
        public void Prodotti_lists_list_and_net_prices_and_shows_barcode_and_arrival()
        {
            OpenCustomer("Ferramenta");
            var prodotti = Tab<Agent_CustomerListinoDispPage>();
            var list = Named<ListView>(prodotti, "listView");

            Type(prodotti, "customer_search", "trap");
            WaitFor(() => list.ItemsSource != null, "product list");
            // The service fills finalprice with this customer's net price. For example, TRP-800
            // lists at 89.90 and costs this customer 71.90.
            Assert.Equal(new[] { "TRP-800 89.90 71.90", "TRA-18V 129.00 103.20" },
                Rows<Response_ListaProdotti>(list).Select(p => $"{p.prodsku} {p.prodprice} {p.finalprice}"));
            // The first row's labels, joined with "|", show the SKU and both prices with the euro
            // sign.
            Assert.Equal("TRP-800|89.90€|71.90€", Labels(Ui(() => ((ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[0]).View)));

            TapRow(list, 0);
            // The alert has an empty title, so the stub's "Title: Message" format starts the line
            // with ": ".
            See("[alert] : Barcode : 8001234567890 [OK]");
            TapRow(list, 1);
            // The second product has a next arrival date, so its message gains a second line.
            See("[alert] : Barcode : 8001234567906\nProssimo arrivo : 15-01-2027 [OK]");
        }

        [Fact]
        public void Prodotti_without_the_server_shows_an_error()
        {
            OpenCustomer("Ferramenta");
            var prodotti = Tab<Agent_CustomerListinoDispPage>();

            WithoutServer(() =>
            {
                Type(prodotti, "customer_search", "trap");

                See("[alert] Errore: Servizio non disponibile [OK]");
            });
        }

        [Fact]
        public void Promo_lists_the_customers_promos_with_italian_dates()
        {
            OpenCustomer("Ferramenta");
            var promo = Tab<Agent_CustomerNettiPage>();
            var list = Named<ListView>(promo, "listView");

            WaitFor(() => list.ItemsSource != null, "promo list");
            // Both promo dates are shown day first, as dd-MM-yyyy.
            Assert.Equal(new[] { "TRP-800 01-11-2026 31-12-2026", "SMR-125 01-12-2026 31-01-2027" },
                Rows<Response_Netti>(list).Select(p => $"{p.prodsku} {p.promocreationdate} {p.promoutofdate}"));

            TapRow(list, 0);
            See("[alert] : Data creazione promo : 01-11-2026\nData scadenza promo : 31-12-2026 [OK]");
        }

        [Fact]
        public void Sospesi_lists_the_outstanding_documents_and_their_details()
        {
            OpenCustomer("Ferramenta");
            var sospesi = Tab<Agent_CustomerSospesiPage>();
            var list = Named<ListView>(sospesi, "listView");

            WaitFor(() => list.ItemsSource != null, "outstanding list");
            Assert.Equal(new[] { "05-10-2026", "12-11-2026" }, Rows<Response_Sospesi>(list).Select(s => s.docdate));

            TapRow(list, 0);
            // Each outstanding document shows its number, whether it is contested (si or no), and
            // its unpaid date.
            See("[alert] : N° Doc : FT-2026-0412\nContras : si\nData Insoluto : 05-12-2026 [OK]");
            TapRow(list, 1);
            See("[alert] : N° Doc : FT-2026-0533\nContras : no\nData Insoluto : 12-01-2027 [OK]");
        }

        [Fact]
        public void Chiedi_posts_the_message_for_the_customer_and_clears_the_form()
        {
            OpenCustomer("Ferramenta");
            var chiedi = Tab<Agent_SendInfoPage>();

            Tap(chiedi, "Inoltra messaggio");
            // With the subject and message empty, only a warning appears and nothing is sent.
            See("[alert] Attenzione: Inserire oggetto e messaggio per inviare [OK]");

            Type(chiedi, "oggetto", "Consegna");
            Type(chiedi, "messaggio", "Il cliente chiede la data di consegna.");
            Tap(chiedi, "Inoltra messaggio");

            See("[alert] : Il messaggio è stato inviato [OK]");
            // The service stores the mail only when customer 101 belongs to agent 7, and otherwise
            // answers 403. The file it writes under received/mail therefore proves the send went
            // through.
            Assert.Equal("{\"AgentId\":\"7\",\"CustomerId\":\"101\",\"Subject\":\"Consegna\",\"Body\":\"Il cliente chiede la data di consegna.\"}",
                File.ReadAllText(Received("mail")));
            // After a successful send, both fields are cleared.
            WaitFor(() => Named<Entry>(chiedi, "oggetto").Text == "" && Named<Editor>(chiedi, "messaggio").Text == "", "cleared form");
        }

        [Fact]
        public void Chiedi_keeps_the_message_when_it_cannot_be_sent()
        {
            OpenCustomer("Ferramenta");
            var chiedi = Tab<Agent_SendInfoPage>();
            Type(chiedi, "oggetto", "Consegna");
            Type(chiedi, "messaggio", "Il cliente chiede la data di consegna.");

            WithoutServer(() =>
            {
                Tap(chiedi, "Inoltra messaggio");

                See("[alert] Errore: Il messaggio NON è stato inviato [OK]");
            });
            // After a failed send, the subject and the message are both kept, so the user can try
            // again.
            Assert.Equal("Consegna", Named<Entry>(chiedi, "oggetto").Text);
            Assert.Equal("Il cliente chiede la data di consegna.", Named<Editor>(chiedi, "messaggio").Text);
        }
    }
}
