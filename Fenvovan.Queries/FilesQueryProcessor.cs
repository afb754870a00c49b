/*
 * Reads and records Files rows through the unit of work, and sends a notification mail through the
 * mail service from both Create and Update. Reads hide rows flagged IsDeleted, and the lookup by
 * Id and screen raises NotFoundException when nothing matches. Create saves the row before
 * mailing, so a mail failure surfaces as an exception after the row is already stored.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Fenvovan.Api.Models;
using Microsoft.EntityFrameworkCore;
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Api.Common.Email;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace Fenvovan.Queries
{
    public class FilesQueryProcessor : IFilesQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IMailService mailService;

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Passed as the attachment list of each outgoing mail; this class adds nothing to it.
        /// </summary>
        private List<IFormFile> MailAttachments = new List<IFormFile>();

        public FilesQueryProcessor(IUnitOfWork uow, IMailService mailService)
        {
            _uow = uow;
            this.mailService = mailService;
        }

        public IQueryable<Files> Get()
        {
            return GetQuery();
        }
        private IQueryable<Files> GetQuery()
        {
            return _uow.Query<Files>().Where(x => !x.IsDeleted);
        }
        public IQueryable<Files> Get(int id, string Screen_Type)
        {
            // Matches on OrganizationId plus the screen label, so one organization's files are
            // grouped per screen. An empty match raises NotFoundException.
            var result = GetQuery().Where(x => x.OrganizationId == id && x.Screen_Type == Screen_Type);
            if (result.Any())
            {
                return result;
            }
            else
            {
                throw new NotFoundException("Files details not found");
            }
        }

        /// <summary>
        /// Screen_Type is fixed to "Safety" whatever the DTO holds, so rows created here are found
        /// by Get(id, "Safety").
        /// </summary>
        public async Task<Files> Create(FilesDTO model)
        {
            string content = "";
            var Files = new Files
            {
                OrganizationId = model.OrganizationId,
                Screen_Type = "Safety",
                File_Type = model.File_Type,
                File_Name = model.File_Name,
                CreatedDate = System.DateTime.Now,
                UpdatedDate = System.DateTime.Now,
                CreateUser = model.CreatedBy,
                UpdatedUser = model.UpdatedBy
            };
            _uow.Add(Files);
            await _uow.CommitAsync();

            // The mail body is the empty string, and Attachments is the instance's MailAttachments
            // list.
            MailRequest Mail = new MailRequest()
            {
                Subject = "Test Company - Safety Info Details",
                Attachments = MailAttachments,
                Body = content
            };
            await mailService.SendEmailAsync(Mail);

            return Files;
        }

        /// <summary>
        /// Looks up the live row and sends a mail, then returns the row as loaded; no field of it
        /// is changed or committed.
        /// </summary>
        public async Task<Files> Update(int id, FilesDTO model)
        {
            var Files = GetQuery().FirstOrDefault(x => x.Id == id);

            if (Files == null)
            {
                throw new NotFoundException("Files details not found");
            }

            string content = "";
            MailRequest Mail = new MailRequest()
            {
                Subject = "Test Company - Files Info Details",
                Attachments = MailAttachments,
                Body = content
            };
            await mailService.SendEmailAsync(Mail);

            return Files;
        }

        public async Task Delete(int id)
        {
            var Files = GetQuery().FirstOrDefault(u => u.Id == id);

            if (Files == null)
            {
                throw new NotFoundException("Files details not found");
            }

            if (Files.IsDeleted)
                return;

            // Soft delete committed through the unit of work; later lookups by this Id raise
            // NotFoundException.
            Files.IsDeleted = true;

            await _uow.CommitAsync();
        }



    }
}
