using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using netDumbster.smtp;
using System.Collections.Generic;
using System;
using System.IO;

namespace Fenvovan.Tests
{
    /// <summary>
    /// The real program on its Development settings (the SQLite stand-in), with a content root of its own
    /// in a temp folder (settings and mail templates copied there, uploads saved there), a fresh database
    /// file and an SMTP server in the test process that receives its mails.
    /// </summary>
    public class FenvovanFactory : WebApplicationFactory<Program>
    {
        public SimpleSmtpServer Smtp { get; } = SimpleSmtpServer.Start();

        /// <summary>
        /// The content root is a folder inside a temp folder of its own, so that the upload folders,
        /// whose backslash paths Linux reads as names beside the content root, are deleted with it.
        /// </summary>
        private readonly string _temp = Directory.CreateTempSubdirectory("fenvovan-").FullName;

        public string ContentRoot => Path.Combine(_temp, "app");

        public FenvovanFactory()
        {
            Directory.CreateDirectory(ContentRoot);
            var project = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../Fenvovan"));
            foreach (var file in Directory.GetFiles(project, "appsettings*.json"))
            {
                File.Copy(file, Path.Combine(ContentRoot, Path.GetFileName(file)));
            }
            Directory.CreateDirectory(Path.Combine(ContentRoot, "MailTemplates"));
            foreach (var file in Directory.GetFiles(Path.Combine(project, "MailTemplates")))
            {
                File.Copy(file, Path.Combine(ContentRoot, "MailTemplates", Path.GetFileName(file)));
            }
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(ContentRoot);
            builder.UseEnvironment("Development");
            builder.ConfigureAppConfiguration((context, config) => config.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:con"] = "Data Source=" + Path.Combine(ContentRoot, "test.db"),
                ["MailSettings:Port"] = Smtp.Configuration.Port.ToString()
            }));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Smtp.Stop();
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(_temp)) Directory.Delete(_temp, true);
        }
    }
}
