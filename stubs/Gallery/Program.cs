// Stand-in for the photo gallery web site that Login and Upload talk to: sign-in against the accounts file
// (one name:password a line), uploads stored as STORE/USER/FILE, and each user's page. The app reaches it
// as its HTTP proxy, so it answers for both of the site's host names.
var app = WebApplication.CreateBuilder(args).Build();
string accounts = app.Configuration["accounts"];
string store = app.Configuration["store"];

app.MapGet("/social-galleries/index.php/login2", (string username, string password) =>
    File.ReadAllLines(accounts).Contains(username + ":" + password) ? "success" : "failed");

app.MapPost("/social-galleries/index.php/uploader/{user}", async (string user, string filename, HttpRequest request) =>
{
    Directory.CreateDirectory(Path.Combine(store, user));
    using (FileStream file = File.Create(Path.Combine(store, user, Path.GetFileName(filename))))
    {
        await request.Body.CopyToAsync(file);
    }
});

app.MapGet("/social-galleries/index.php/{user}", (string user) =>
    Directory.Exists(Path.Combine(store, user)) ? string.Join("\n", Directory.GetFiles(Path.Combine(store, user)).Select(Path.GetFileName)) : "");

app.Run();
