// Stand-in for the app's web service: answers the app's URLs on any host name, from data.json and
// the documents in docs/ (run in this folder); uploads and messages go to received/.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using BelteNo;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.ConfigureKestrel(kestrel =>
{
    kestrel.Listen(IPAddress.Loopback, 443, listen => listen.UseHttps(X509Certificate2.CreateFromPemFile("cert/cert.pem", "cert/key.pem")));
});
var app = builder.Build();

Data Load() => JsonSerializer.Deserialize<Data>(File.ReadAllText("data.json"));
User Find(string username, string password) => Load().users.FirstOrDefault(u => u.username == username && u.password == password);
IResult Reply<T>(IEnumerable<T> items) => items.Any() ? Results.Json(items) : Results.Text("null", "application/json");
bool Has(string text, string part) => text.Contains(part, StringComparison.OrdinalIgnoreCase);
string Store(string folder, string name)
{
    Directory.CreateDirectory(Path.Combine("received", folder));
    return Path.Combine("received", folder, $"{DateTime.Now:yyyyMMddHHmmssfff}-{Path.GetFileName(name)}");
}

var api = app.MapGroup("/mobappv2");

api.MapGet("/mob_app_auth.php", (string username, string userpwd) => Find(username, userpwd) is User user
    ? Results.Json(new[] { new Response_login { status = "OK", userid = user.userid, usertype = user.usertype } })
    : Results.Json(new[] { new Response_login { status = "KO" } }));

api.MapPost("/mob_app_add_msg.php", async (HttpRequest request, string username, string userpwd, string msgfilename) =>
{
    var form = await request.ReadFormAsync();
    var file = form.Files["uploadedfile"];
    if (Find(username, userpwd) == null || form["user"] != username || form["pwd"] != userpwd || file == null)
        return Results.StatusCode(403);
    using (var saved = File.Create(Store(username, msgfilename)))
        await file.CopyToAsync(saved);
    return Results.Ok();
});

api.MapGet("/mob_app_agent_bonus.php", (string userid) =>
    Reply(Load().targets.Where(t => t.Key == userid).Select(t => t.Value)));

api.MapGet("/mob_app_agent_docs.php", (string userid) =>
    Reply(Load().docs.GetValueOrDefault(userid) ?? new List<Response_Promo>()));

api.MapGet("/mob_app_download_doc.php", (string f) =>
{
    var path = Path.GetFullPath(Path.Combine("docs", Path.GetFileName(f)));
    return File.Exists(path) ? Results.File(path, "application/octet-stream") : Results.NotFound();
});

api.MapGet("/mob_app_agent_dealer_list.php", (string userid, string companyname) =>
    Reply(Load().customers.Where(c => c.salesagent_id == userid && Has(c.cuscompany, companyname))));

api.MapGet("/mob_app_dealer_product_list.php", (string customerid, string keyword) =>
    Reply(Load().products
        .Where(p => p.netprices.ContainsKey(customerid) && (Has(p.prodname, keyword) || Has(p.prodsku, keyword)))
        .Select(p => { p.finalprice = p.netprices[customerid]; return (Response_ListaProdotti)p; })));

api.MapGet("/mob_app_dealer_promo_list.php", (string customerid) =>
    Reply(Load().promos.GetValueOrDefault(customerid) ?? new List<Response_Netti>()));

api.MapGet("/mob_app_dealer_outstanding.php", (string customerid) =>
    Reply(Load().outstanding.Where(o => o.customer_id == customerid)));

api.MapPost("/mob_app_agent_sendmail.php", async (Mail mail) =>
{
    var data = Load();
    if (!data.customers.Any(c => c.customer_id == mail.CustomerId && c.salesagent_id == mail.AgentId))
        return Results.StatusCode(403);
    await File.WriteAllTextAsync(Store("mail", "mail.json"), JsonSerializer.Serialize(mail));
    return Results.Ok();
});

app.Run();

record User(string username, string password, string userid, string usertype);

record Mail(string AgentId, string CustomerId, string Subject, string Body);

class Product : Response_ListaProdotti
{
    public Dictionary<string, string> netprices { get; set; }
}

class Data
{
    public List<User> users { get; set; }
    public Dictionary<string, Response_Target> targets { get; set; }
    public Dictionary<string, List<Response_Promo>> docs { get; set; }
    public List<Response_ListaClienti> customers { get; set; }
    public List<Product> products { get; set; }
    public Dictionary<string, List<Response_Netti>> promos { get; set; }
    public List<Response_Sospesi> outstanding { get; set; }
}
