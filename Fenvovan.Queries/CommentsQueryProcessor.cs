/*
 * Stores comments attached to a company, along with the files uploaded with them, using the unit
 * of work for queries and commits and the hosting environment for disk storage. Reads go through
 * GetQuery, which hides soft-deleted comments and eager-loads only their non-deleted files. Create
 * and Update commit the comment first. When attachments are present, they then call SaveFiles,
 * which writes each upload under the content root and records a Files row whose path is a download
 * URL built from the current request. Delete only flags the comment as deleted.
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
using System.IO;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using static System.Net.Mime.MediaTypeNames;

namespace Fenvovan.Queries
{
    public class CommentsQueryProcessor : ICommentsQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IMailService mailService;
        private readonly MailSettings _mailSettings;
        private readonly IHostingEnvironment _hostingEnvironment;

        private readonly IHttpContextAccessor _httpContextAccessor;

        private readonly IOrganizationQueryProcessor _query;

        public IConfiguration _Configuration { get; }


        /// <summary>
        /// Every non-empty upload passed to SaveFiles is appended here. Nothing in this class
        /// clears it, so it grows across calls for as long as this instance lives.
        /// </summary>
        private List<IFormFile> MailAttachments = new List<IFormFile>();


        public CommentsQueryProcessor(IUnitOfWork uow, IMailService mailService, IOptions<MailSettings> mailSettings, IHttpContextAccessor httpContextAccessor, IHostingEnvironment hostingEnvironment, IOrganizationQueryProcessor query, IConfiguration configuration)
        {
            _uow = uow;
            _query = query;
            _mailSettings = mailSettings.Value;
            _hostingEnvironment = hostingEnvironment;
            _httpContextAccessor = httpContextAccessor;
            this.mailService = mailService;
            _Configuration = configuration;

        }

        public IQueryable<Comments> Get()
        {
            return GetQuery();
        }

        private IQueryable<Comments> GetQuery()
        {
            // The filtered Include keeps soft-deleted files out of each comment's files
            // collection, while the outer Where drops soft-deleted comments themselves.
            return _uow.Query<Comments>().Include(x => x.files.Where(z => !z.IsDeleted)).Where(x => !x.IsDeleted);
        }

        private IQueryable<Files> GetFiles()
        {
            return _uow.Query<Files>().Where(x => !x.IsDeleted);
        }

        public IQueryable<Comments> Get(int id)
        {
            // Filters by CompanyId rather than by comment Id, so the result is every live comment
            // of one company.
            var result = GetQuery().Where(x => x.CompanyId == id);
            // An empty result becomes a NotFoundException instead of an empty query, and Any runs
            // a query against the store before the filtered query is returned.
            if (result.Any())
            {
                return result;
            }
            else
            {
                throw new NotFoundException("Financial details not found");
            }
        }

        public async Task<Comments> Create(CommentsDTO model)
        {
            string File_Type = "";
            var Comments = new Comments
            {
                CompanyId = model.CompanyId,
                Comment = model.Comment,
                FinancialId = model.FinancialId,
                OrganizationId=model.OrganizationId,
                PersonnelId = model.PersonnelId,
                SafetyId = model.SafetyId,
                SignatureId = model.SignatureId,
                ExperienceId = model.ExperienceId,
                SuretyId=model.SuretyId,
                IsDeleted = false,
                CreatedDate = System.DateTime.Now,
                UpdatedDate = System.DateTime.Now,
                CreateUser = model.CreatedBy,
                UpdatedUser = model.UpdatedBy
            };

            _uow.Add(Comments);
            // The comment is committed before attachments are saved so that its generated Id is
            // available as the CommentId of each Files row.
            await _uow.CommitAsync();

            if (model.Attachment != null)
            {
                File_Type = "Comment";
                await SaveFiles(model.Attachment, Comments, File_Type);
            }
            return Comments;


        }

        public async Task<Comments> Update(int id, CommentsDTO model)
        {
            string File_Type = "";
            // Soft-deleted comments are invisible to GetQuery, so their Id also ends in
            // NotFoundException here.
            var comments = GetQuery().FirstOrDefault(x => x.Id == id);

            if (comments == null)
            {
                throw new NotFoundException("Financial details not found");
            }
            // CompanyId is not reassigned, so a comment stays with the company it was created for.
            comments.Comment = model.Comment;
            comments.IsDeleted = false;
            comments.UpdatedDate = System.DateTime.Now;
            comments.UpdatedUser = model.UpdatedBy;
            comments.FinancialId = model.FinancialId;
            comments.OrganizationId = model.OrganizationId;
            comments.PersonnelId = model.PersonnelId;
            comments.SafetyId = model.SafetyId;
            comments.SignatureId = model.SignatureId;
            comments.ExperienceId = model.ExperienceId;
            comments.SuretyId = model.SuretyId;
            _uow.Update(comments);
            await _uow.CommitAsync();

            // New attachments are added alongside the existing files; none of the comment's
            // current files are removed or flagged.
            if (model.Attachment != null)
            {
                File_Type = "Comment";
                await SaveFiles(model.Attachment, comments, File_Type);
            }
            return comments;
        }

        public async Task Delete(int id)
        {
            var comment = GetQuery().FirstOrDefault(u => u.Id == id);

            if (comment == null)
            {
                throw new NotFoundException("Financial details not found");
            }

            if (comment.IsDeleted)
                return;

            // Soft delete: the row and its files stay in the store, and GetQuery simply stops
            // returning the comment.
            comment.IsDeleted = true;

            await _uow.CommitAsync();
        }


        /// <summary>
        /// Writes each non-empty upload to ContentRootPath\Documents\{CompanyId}\Comment and
        /// commits one Files row per upload. It returns the last row created, or a new empty Files
        /// when no upload had content. Each row is committed on its own, so a failure midway leaves
        /// the earlier files both on disk and in the store.
        /// </summary>
        public async Task<Files> SaveFiles(List<IFormFile> formFile, Comments comment, string FileType)
        {            
            string filePath = "";
            string filename = "";
            Files Files = new Files();
            // Creates the company's folder on first use; CreateDirectory also builds any missing
            // parent folders.
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\Documents\\" + comment.CompanyId.ToString() + "\\Comment"))
            {
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\Documents\\" + comment.CompanyId.ToString() + "\\Comment");
            }
            foreach (var file in formFile)
            {
                filePath = "";
                // Zero-length uploads are skipped entirely: no file is written, no row is added
                // and nothing goes into MailAttachments.
                if (file.Length > 0)
                {
                    filename = comment.CompanyId.ToString() + "-" + System.DateTime.Now.ToFileTime().ToString() + "-" + Path.GetFileName(file.FileName);
                    filePath = Path.Combine(_hostingEnvironment.ContentRootPath + "\\Documents\\" + comment.CompanyId.ToString() + "\\Comment", filename);
                    MailAttachments.Add(file);
                    // FileMode.Create overwrites any file already at this path.
                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }
                    // Requires an active HTTP request, because the stored path is built from the
                    // caller's scheme and host.
                    var request = _httpContextAccessor.HttpContext.Request;

                    var absoluteUri = request.Scheme + "://" + request.Host.ToUriComponent();

                    filePath = absoluteUri + "/" + _Configuration["applicationIISName"].ToString() + "api/Download/DownloadPdfFile/" + comment.CompanyId.ToString() + "/Comment/" + filename;

                    // File_Name keeps the client's original name, while the disk copy uses the
                    // stamped name embedded in File_Path.
                    Files = new Files
                    {
                        CommentId = comment.Id,
                        Screen_Type = "Comment",
                        File_Type = FileType,
                        File_Path = filePath,
                        File_Name = file.FileName,
                        CreatedDate = System.DateTime.Now,
                        UpdatedDate = System.DateTime.Now,
                        CreateUser = "",
                        UpdatedUser = ""
                    };
                    _uow.Add(Files);
                    await _uow.CommitAsync();
                }
            }
            return Files;
        }


    }
}
