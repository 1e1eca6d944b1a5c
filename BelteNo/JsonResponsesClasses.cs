/*
 * Declares plain data holders whose public string properties receive already-parsed server
 * replies; nothing here fetches, parses or validates. Every property is a string, so numeric, date
 * and coordinate values arrive as text and callers must convert them. Under name-based mapping, a
 * property is filled only when its exact lowercase or underscore name matches an incoming key, so
 * renaming one silently leaves it null. The classes share no state and call nothing, so they can
 * be used in any order.
 */
namespace BelteNo
{
    /// <summary>
    /// Has no members; its only constructor takes no arguments and does nothing.
    /// </summary>
    public class JsonResponsesClasses
    {
        public JsonResponsesClasses()
        {
        }
    }

    /// <summary>
    /// Carries person-name fields and product and price fields in one shape; any field a reply
    /// omits keeps the default null of a string auto-property.
    /// </summary>
    public class Response
    {
        public string id { get; set; }
        public string nome { get; set; }
        public string cognome { get; set; }
        public string nome_e_cognome { get; set; }
        public string nome_prod { get; set; }
        /// <summary>
        /// Both prices are text, so any arithmetic or comparison needs an explicit numeric parse
        /// with a chosen culture for the decimal separator.
        /// </summary>
        public string prezzo_std { get; set; }
        public string prezzo_cliente { get; set; }
        public string disp { get; set; }
    }

    /// <summary>
    /// Outcome fields are kept as strings, so checking status or usertype means comparing text
    /// rather than numbers or enums.
    /// </summary>
    public class Response_login
    {
        public string status { get; set; }
        public string usertype { get; set; }
        public string userid { get; set; }
    }

    /// <summary>
    /// Holds exactly three numbered price and bonus pairs as separate properties, so a fourth level
    /// would need new properties.
    /// </summary>
    public class Response_Target
    {
        public string startdate { get; set; }
        public string enddate { get; set; }
        public string curamount { get; set; }
        public string price_01 { get; set; }
        public string bonus_01 { get; set; }
        public string price_02 { get; set; }
        public string bonus_02 { get; set; }
        public string price_03 { get; set; }
        public string bonus_03 { get; set; }
    }

    /// <summary>
    /// Identifiers, percentages and coordinates here are all strings, so joining on ids compares
    /// text, not numbers.
    /// </summary>
    public class Response_ListaClienti
    {
        public string customer_id { get; set; }
        public string pricelist_id { get; set; }
        public string salesagent_id { get; set; }
        public string paymentmethod_id { get; set; }
        public string discount_id { get; set; }
        public string cusextcode { get; set; }
        public string cuscompany { get; set; }
        public string cusaddress { get; set; }
        public string custown { get; set; }
        public string cusprov { get; set; }
        public string cuscountry { get; set; }
        public string cuscap { get; set; }
        public string custel { get; set; }
        public string cusfax { get; set; }
        public string cuscodfis { get; set; }
        public string cuspiva { get; set; }
        public string cusnote { get; set; }
        public string cusshippingcostperc { get; set; }
        public string mwsalepoint { get; set; }
        public string mwsalecode { get; set; }
        public string mwsaledesc { get; set; }
        public string mwsalepointemail { get; set; }
        public string defcarriage { get; set; }
        public string cusgooglemap { get; set; }
        /// <summary>
        /// Latitude and longitude both arrive as text and must each be parsed before use as a
        /// position.
        /// </summary>
        public string cusgooglelat { get; set; }
        public string cusgooglelong { get; set; }
        public string mwsalecodestatweeklysold { get; set; }
        public string cometsalepoint { get; set; }
        public string cometsaledesc { get; set; }
        public string cometsalecodestatweeklysold { get; set; }
        public string ecpenabled { get; set; }
        public string ecpcommperc { get; set; }
        public string ecpnumcommpercforagent { get; set; }
        public string ecpdefshopforexdemo { get; set; }
        public string paymentmethod { get; set; }
        public string pricelist { get; set; }
        public string pricelistextcode { get; set; }
        public string discount { get; set; }
        public string wuemail { get; set; }
        public string bonuskshop { get; set; }
        public string bonusdeadline { get; set; }
    }

    /// <summary>
    /// Keeps prodprice and finalprice as separate properties, so both can be read from the same
    /// product record.
    /// </summary>
    public class Response_ListaProdotti
    {
        public string product_id { get; set; }
        public string prodname { get; set; }
        public string availabilitystatus { get; set; }
        public string prodsku { get; set; }
        public string prodprice { get; set; }
        public string prodquantitymin { get; set; }
        public string finalprice { get; set; }
        public string prodarrivalforecasting { get; set; }
        public string prodbarcode { get; set; }
    }

    /// <summary>
    /// The amount and both dates are text, so sorting by docexpirydate sorts the strings as
    /// written.
    /// </summary>
    public class Response_Sospesi
    {
        public string customer_id { get; set; }
        public string docnum { get; set; }
        public string docdate { get; set; }
        public string docamount { get; set; }
        public string docexpirydate { get; set; }
        public string docmark { get; set; }
        public string outstandingtype { get; set; }
    }

    /// <summary>
    /// Holds only a description and a file name, both as strings.
    /// </summary>
    public class Response_Promo
    {
        public string docdesc { get; set; }
        public string docfilename { get; set; }
    }

    /// <summary>
    /// Reuses the names prodsku, prodname and finalprice from Response_ListaProdotti, so the same
    /// key fills each in either class.
    /// </summary>
    public class Response_Netti
    {
        public string prodsku { get; set; }
        public string prodname { get; set; }
        public string cuspromoprice { get; set; }
        public string cuspromonote { get; set; }
        public string promocreationdate { get; set; }
        public string promoutofdate { get; set; }
        public string finalprice { get; set; }
    }
}
