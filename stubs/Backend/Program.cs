// Part of the plain stand-in of the platform's servers: starts Kestrel on 127.0.0.1:5080 (or --urls) and, for its files, https on
// 127.0.0.1:5081 (or --https-port), loads the seed (--seed PATH) and maps each domain's routes.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Backend
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
            for (var i = 0; i < args.Length - 1; i++)
                if (args[i] == "--seed") seed = args[i + 1];
            Store.Load(seed);
            Files.Seed(Store.Data.Files);

            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSignalR();
            var urls = string.IsNullOrEmpty(builder.Configuration["urls"]) ? "http://127.0.0.1:5080" : builder.Configuration["urls"];
            Web.FilesUrl = "https://127.0.0.1:" + (builder.Configuration["https-port"] ?? "5081");
            builder.WebHost.UseUrls(urls + ";" + Web.FilesUrl);
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = Https.Certificate()));
            var app = builder.Build();

            app.Use(async (http, next) =>
            {
                await next();
                if (http.Response.StatusCode == 405) Console.Error.WriteLine($"[backend] method not allowed: {http.Request.Method} {http.Request.Path}");
            });
            Identity.Map(app);
            Discovery.Map(app);
            Think.Map(app);
            News.Map(app);
            Dashboard.Map(app);
            Profile.Map(app);
            Drafts.Map(app);
            Chats.Map(app);
            Achievements.Map(app);
            Deliver.Map(app);
            Files.Map(app);
            Billing.Map(app);
            Tables.Map(app);
            app.MapFallback(http =>
            {
                Console.Error.WriteLine($"[backend] no route: {http.Request.Method} {http.Request.Path}{http.Request.QueryString}");
                http.Response.StatusCode = 404;
                return System.Threading.Tasks.Task.CompletedTask;
            });

            Console.Error.WriteLine($"[backend] seed {seed}; listening on {urls}, files on {Web.FilesUrl}");
            app.Run();
        }
    }
}
