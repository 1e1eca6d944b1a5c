/*
 * Builds the app's main tab bar by adding pages after InitializeComponent, and the tabs appear in
 * the order they are added.
 */
using Xamarin.Forms;

namespace BelteNo
{
    public partial class TabbedPageMenu : TabbedPage
    {
        public TabbedPageMenu()
        {
            InitializeComponent();

            // Users whose type is "A" get two extra tabs, placed before the three tabs every user
            // gets.
            if (GlobalVariables.usertype == "A")
            {
                Children.Add(new BelteNo.TargetAndPromoPage());
                Children.Add(new BelteNo.Agent_CustomerSearchPage());
            }
            Children.Add(new BelteNo.MainPage());
            Children.Add(new HelpPage());
            Children.Add(new ModificaCredenziali());
        }
    }
}
