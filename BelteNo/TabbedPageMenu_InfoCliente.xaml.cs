/*
 * Builds a five-tab view for one customer, passing the same row object to each page so every tab
 * works from that customer's data.
 */
using Xamarin.Forms;

namespace BelteNo
{
    public partial class TabbedPageMenu_InfoCliente : TabbedPage
    {
        public TabbedPageMenu_InfoCliente(Response_ListaClienti objRow)
        {
            InitializeComponent();

            // Tabs appear in the order they are added, so the detail page comes first.
            Children.Add(new BelteNo.Agent_CustomerDetailPage(objRow));
            Children.Add(new BelteNo.Agent_CustomerListinoDispPage(objRow));
            Children.Add(new BelteNo.Agent_CustomerNettiPage(objRow));
            Children.Add(new BelteNo.Agent_CustomerSospesiPage(objRow));
            Children.Add(new BelteNo.Agent_SendInfoPage(objRow));

        }
    }
}
