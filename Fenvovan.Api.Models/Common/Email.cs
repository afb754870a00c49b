/*
 * Sends one HTML mail per call over SMTP through MailKit. MailService reads the sender and server
 * from MailSettings once, when it is constructed. For each MailRequest it builds a MimeMessage and
 * attaches the uploaded files. It then opens a new SmtpClient, connects, logs in if needed, sends
 * and disconnects, so calls share no connection.
 */
using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using MimeKit;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Fenvovan.Api.Common.Email
{
    /// <summary>
    /// The "MailSettings" section: the sender's address and name, and the SMTP server to send through.
    /// </summary>
    public class MailSettings
    {
        public string Mail { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Password also decides whether SendEmailAsync logs in: when it is null or empty, no login
        /// happens. Mail is both the From address and the login name.
        /// </summary>
        public string Password { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// One mail to send; Body is HTML.
    /// </summary>
    public class MailRequest
    {
        public string ToEmail { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<IFormFile> Attachments { get; set; }
    }

    public interface IMailService
    {
        Task SendEmailAsync(MailRequest mailRequest);
    }

    /// <summary>
    /// Sends through the SMTP server of MailSettings. A request without a recipient is not sent.
    /// </summary>
    public class MailService : IMailService
    {
        private readonly MailSettings _mailSettings;

        public MailService(IOptions<MailSettings> mailSettings)
        {
            _mailSettings = mailSettings.Value;
        }

        public async Task SendEmailAsync(MailRequest mailRequest)
        {
            // An empty recipient returns without throwing, so the caller cannot tell that nothing
            // was sent.
            if (string.IsNullOrEmpty(mailRequest.ToEmail))
            {
                return;
            }
            var email = new MimeMessage();
            email.From.Add(new MailboxAddress(_mailSettings.DisplayName, _mailSettings.Mail));
            // MailboxAddress.Parse throws on text that is not a valid address, so a malformed
            // ToEmail fails the call before any connection is opened.
            email.To.Add(MailboxAddress.Parse(mailRequest.ToEmail));
            email.Subject = mailRequest.Subject;
            var builder = new BodyBuilder { HtmlBody = mailRequest.Body };
            if (mailRequest.Attachments != null)
            {
                foreach (var file in mailRequest.Attachments)
                {
                    // Zero-length uploads are skipped. Each other file is copied whole into memory
                    // before it is attached, and an empty content type falls back to
                    // application/octet-stream.
                    if (file.Length > 0)
                    {
                        using (var ms = new MemoryStream())
                        {
                            file.CopyTo(ms);
                            builder.Attachments.Add(file.FileName, ms.ToArray(), ContentType.Parse(string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType));
                        }
                    }
                }
            }
            email.Body = builder.ToMessageBody();
            using (var smtp = new SmtpClient())
            {
                // StartTlsWhenAvailable upgrades to TLS only if the server offers STARTTLS;
                // otherwise the session stays on the plain connection.
                await smtp.ConnectAsync(_mailSettings.Host, _mailSettings.Port, SecureSocketOptions.StartTlsWhenAvailable);
                if (!string.IsNullOrEmpty(_mailSettings.Password))
                {
                    await smtp.AuthenticateAsync(_mailSettings.Mail, _mailSettings.Password);
                }
                await smtp.SendAsync(email);
                // Passing true sends QUIT before closing, and the using block disposes the client
                // even if a step throws.
                await smtp.DisconnectAsync(true);
            }
        }
    }
}
