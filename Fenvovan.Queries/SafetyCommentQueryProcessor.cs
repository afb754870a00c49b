/*
 * Stores and edits safety comment records per company and saves files uploaded for them to disk.
 * Reads go through GetQuery, which hides soft-deleted comments and loads only their non-deleted
 * Files, and the public Get, Update and Delete all build on it. Create and Update write the record
 * and commit it at once. SaveFiles writes each upload under the content root, then adds a Files
 * row that points to a download URL built from the current request. Because of that, SaveFiles
 * needs a saved comment and an active HTTP context.
 */
using Fenvovan.Api.Common;
using Fenvovan.Api.Common.Email;
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Api.Models;
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Lists, creates, updates and soft-deletes SafetyComment rows through the unit of work, and
    /// stores the files attached to a comment.
    /// </summary>
    public class SafetyCommentQueryProcessor : ISafetyCommentQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IMailService mailService;
        private readonly MailSettings _mailSettings;
        private readonly IOrganizationQueryProcessor _query;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private FenvovanContext _context;

        public IConfiguration Configuration { get; }

        private List<IFormFile> MailAttachments = new List<IFormFile>();

        public IConfiguration _Configuration { get; }

        public SafetyCommentQueryProcessor(IUnitOfWork uow, IMailService mailService, 
            Microsoft.Extensions.Options.IOptions<MailSettings> mailSettings, IHostingEnvironment hostingEnvironment,
            IHttpContextAccessor httpContextAccessor, IOrganizationQueryProcessor query, FenvovanContext context, IConfiguration configuration)
        {
            _uow = uow;
            _query = query;
            _mailSettings = mailSettings.Value;
            _hostingEnvironment = hostingEnvironment;
            this.mailService = mailService;
            _context = context;
            _httpContextAccessor = httpContextAccessor;
            _Configuration = configuration;

        }

        public IQueryable<SafetyComment> Get()
        {
            return GetQuery();
        }
        private IQueryable<SafetyComment> GetQuery()
        {
            // The filtered Include loads only the Files whose IsDeleted is false, and the outer
            // Where drops comments that are themselves soft-deleted.
            return _uow.Query<SafetyComment>().Include(a => a.Files.Where(z => z.IsDeleted == false)).Where(x => !x.IsDeleted);
        }
        /// <summary>
        /// The argument is matched against CompanyId, not the record Id, so the result holds every
        /// non-deleted comment of that company, or none.
        /// </summary>
        public IQueryable<SafetyComment> Get(int id)
        {
            return GetQuery().Where(x => x.CompanyId == id);
        }
        public async Task<SafetyComment> Create(SafetyCommentDTO model)
        {
            var safetyComment = new SafetyComment
            {
                CompanyId = model.CompanyId,
                IsDeleted = false,
                CreatedDate = System.DateTime.Now,
                UpdatedDate = System.DateTime.Now,
                CreateUser = model.CreatedBy,
                UpdatedUser = model.UpdatedBy,
                safety_officer = model.safety_officer,
                safety_program = model.safety_program,
                drug_alcohol = model.drug_alcohol,
                emr_currentyear = model.emr_currentyear,
                emr_lastyear = model.emr_lastyear,
                emr_twoyear = model.emr_twoyear,
                trir_lastyear = model.trir_lastyear,
                trir_twoyear = model.trir_twoyear,
                trir_threeyear = model.trir_threeyear,
                grade_safety = model.grade_safety,
                grade_valuecomment = model.grade_valuecomment,
                comment = model.comment,
                overallNotecomment = model.overallNotecomment
            };
            _uow.Add(safetyComment);
            // After this commit the returned entity is the stored row, so callers can pass it
            // straight to SaveFiles.
            await _uow.CommitAsync();
                return safetyComment;
        }
        public async Task<SafetyComment> Update(int id, SafetyCommentDTO model)
        {
            // GetQuery hides soft-deleted rows, so asking for a deleted comment gives the same
            // NotFoundException as asking for a missing one.
            var safetyComment = GetQuery().FirstOrDefault(x=>x.Id == id);
            if (safetyComment == null) throw new NotFoundException("Safety details not found");
            // CompanyId, CreatedDate and CreateUser are not assigned here, so an update cannot
            // move a comment to another company.
            safetyComment.UpdatedDate = System.DateTime.Now;
            safetyComment.UpdatedUser = model.UpdatedBy;
            safetyComment.safety_officer = model.safety_officer;
            safetyComment.safety_program = model.safety_program;
            safetyComment.drug_alcohol = model.drug_alcohol;
            safetyComment.emr_currentyear = model.emr_currentyear;
            safetyComment.emr_lastyear = model.emr_lastyear;
            safetyComment.emr_twoyear = model.emr_twoyear;
            safetyComment.trir_lastyear = model.trir_lastyear;
            safetyComment.trir_twoyear = model.trir_twoyear;
            safetyComment.trir_threeyear = model.trir_threeyear;
            safetyComment.grade_safety = model.grade_safety;
            safetyComment.grade_valuecomment = model.grade_valuecomment;
            safetyComment.comment = model.comment;
            safetyComment.overallNotecomment = model.overallNotecomment;
            _uow.Update(safetyComment);
            await _uow.CommitAsync();

            return safetyComment;
        }
        public async Task Delete(int id)
        {
            // The lookup goes through GetQuery, so a comment that is already soft-deleted raises
            // NotFoundException rather than returning quietly.
            var safetyComment =  GetQuery().FirstOrDefault(u => u.Id == id);
            if (safetyComment == null) throw new NotFoundException("Safety details not found");
            if (safetyComment.IsDeleted) return;

            // This is a soft delete: the row stays in the table and only drops out of GetQuery
            // results.
            safetyComment.IsDeleted = true;

            await _uow.CommitAsync();
        }
        public async Task<Files> SaveFiles(List<IFormFile> formFile, SafetyComment safety, string FileType)
        {
            string filePath = "";
            string filename = "";
            Files Files = new Files();
            // Uploads go under <content root>\Documents\<CompanyId>\SafetyComment, and the folder
            // is created the first time a company stores a comment file.
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\Documents\\" + (safety.CompanyId).ToString() + "\\SafetyComment"))
            {
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\Documents\\" + (safety.CompanyId).ToString() + "\\SafetyComment");
            }
            foreach (var file in formFile)
            {
                filePath = "";
                // Empty uploads are skipped, so they produce no disk file and no Files row.
                if (file.Length > 0)
                {
                    filename = (safety.CompanyId).ToString() + "-" + System.DateTime.Now.ToFileTime().ToString() + "-" + Path.GetFileName(file.FileName);
                    filePath = Path.Combine(_hostingEnvironment.ContentRootPath + "\\Documents\\" + (safety.CompanyId).ToString() + "\\SafetyComment", filename);
                    MailAttachments.Add(file);
                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }
                    var request = _httpContextAccessor.HttpContext.Request;
                    var absoluteUri = string.Concat(request.Scheme, "://", request.Host.ToUriComponent());
                    filePath = absoluteUri + "/" + _Configuration["applicationIISName"].ToString() + "api/Download/DownloadPdfFile/" + (safety.CompanyId).ToString() + "/SafetyComment/" + filename;

                    Files = new Files
                    {
                        SafetyId = safety.Id,
                        Screen_Type = "SafetyComment",
                        File_Type = FileType,
                        File_Path = filePath,
                        File_Name = file.FileName,
                        CreatedDate = System.DateTime.Now,
                        UpdatedDate = System.DateTime.Now,
                        CreateUser = "",
                        UpdatedUser = ""

                    };
                    _uow.Add(Files);
                    // Every file is committed on its own, so if a later file fails, the earlier
                    // ones stay saved.
                    await _uow.CommitAsync();
                }
            }
            // Returns the Files row for the last non-empty upload. If the list is empty or every
            // file has zero length, it returns a new, unsaved Files object.
            return Files;
        }
    }
}
