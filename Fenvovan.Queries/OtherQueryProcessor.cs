/*
 * Reads, creates, updates and soft-deletes Other records through the unit of work, and stores
 * documents uploaded for them. Every lookup starts from GetQuery, which hides rows whose IsDeleted
 * is set. Create and Update commit the Other row first, then pass any Project_Details_Upload files
 * to SaveFiles. SaveFiles writes each file under the content root, builds a download link from the
 * current request and configuration, and commits one Files row per file, linked by OtherId.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fenvovan.Api.Models;
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Api.Common;
using Microsoft.Extensions.Configuration;
using System.IO;

namespace Fenvovan.Queries
{
    public class OtherQueryProcessor : IOtherQueryProcessor
    {
        #region Property
        private readonly IUnitOfWork _uow;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private FenvovanContext _context = null;
        public IConfiguration Configuration { get; }
        public IConfiguration _Configuration { get; }
        private List<IFormFile> MailAttachments = new List<IFormFile>();
        #endregion

        #region Constructor
        public OtherQueryProcessor(IUnitOfWork uow, IHostingEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor,
            FenvovanContext context, IConfiguration configuration)
        {
            _uow = uow;
            _hostingEnvironment = hostingEnvironment;
            _context = context;
            _httpContextAccessor = httpContextAccessor;
            _Configuration = configuration;
        }
        #endregion

        #region Database Operations
        /// <summary>
        ///  Get List
        /// </summary>
        /// <returns></returns>
        public IQueryable<Other> Get()
        {
            return GetQuery();
        }

        /// <summary>
        /// Get Query
        /// </summary>
        /// <returns></returns>
        private IQueryable<Other> GetQuery()
        {
            // Base query for every lookup in this class; soft-deleted rows are filtered out here,
            // so no caller can see them.
            return _uow.Query<Other>().Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Get 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IQueryable<Other> Get(int id)
        {
            // The id is compared with CompanyId, not the record Id, so this yields all non-deleted
            // Other rows of one company, which may be none or several.
            return GetQuery().Where(x => x.CompanyId == id);
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<Other> Create(OtherDTO model)
        {
            string File_Type = "";
            var Other = new Other
            {
                CompanyId = model.CompanyId,
                Is_Any_Limits = model.Is_Any_Limits,
                Limits_info = model.Limits_info,
                Is_Suspended = model.Is_Suspended,
                Suspended_info = model.Suspended_info,
                IsDeleted = false,
                CreatedDate = DateTime.Now,
                UpdatedDate = DateTime.Now,
                CreateUser = "",
                UpdatedUser = ""
            };
            // Committing before the files are saved populates the new record's Id, which SaveFiles
            // stores as OtherId on each Files row.
            _uow.Add(Other);
            await _uow.CommitAsync();
            // A null list skips file handling; an empty list still reaches SaveFiles, which then
            // only makes sure the folder exists.
            if (model.Project_Details_Upload != null)
            {
                File_Type = "Project_Details_Upload";
                await SaveFiles(model.Project_Details_Upload, Other, File_Type);
            }
            return Other;
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<Other> Update(int id, OtherDTO model)
        {
            string File_Type = "";
            // Matches the record Id among non-deleted rows only, so a soft-deleted record is
            // reported as not found.
            var Other = GetQuery().FirstOrDefault(x => x.Id == id);
            if (Other is null)
            {
                throw new NotFoundException("Other details not found");
            }
            Other.Is_Any_Limits = model.Is_Any_Limits;
            Other.Limits_info = model.Limits_info;
            Other.Is_Suspended = model.Is_Suspended;
            Other.Suspended_info = model.Suspended_info;
            Other.IsDeleted = false;
            Other.UpdatedDate = DateTime.Now;
            Other.UpdatedUser = "";
            Other.UpdatedUser = "";

            await _uow.CommitAsync();
            // Uploaded files are added next to existing Files rows; earlier uploads are neither
            // removed nor replaced.
            if (model.Project_Details_Upload != null)
            {
                File_Type = "Project_Details_Upload";
                await SaveFiles(model.Project_Details_Upload, Other, File_Type);
            }
            return Other;
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task Delete(int id)
        {
            var Other = GetQuery().FirstOrDefault(u => u.Id == id);
            if (Other is null)
            {
                throw new NotFoundException("Other details not found");
            }

            if (Other.IsDeleted == true)
                return;

            // Soft delete: the row stays in the table and only drops out of GetQuery results.
            Other.IsDeleted = true;

            await _uow.CommitAsync();
        }

        /// <summary>
        /// Commits once per saved file, so if a later file fails, the earlier ones stay both on
        /// disk and in the table. Returns the row for the last saved file, or a new unsaved Files
        /// when no file had content.
        /// </summary>
        public async Task<Files> SaveFiles(List<IFormFile> formFile, Other other, string FileType)
        {
            var filePath = "";
            var filename = "";
            var Files = new Files();

            // Target folder is ContentRootPath\Documents\{CompanyId}\Other, created only when it
            // is missing.
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\Documents\\" + other.CompanyId + "\\Other"))
            {
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\Documents\\" + other.CompanyId + "\\Other");
            }
            foreach (IFormFile file in formFile)
            {
                filePath = "";
                if (file.Length > 0)
                {
                    // Company id and current file time go in front of the bare client name, e.g.
                    // company 7 and "plan.pdf" give "7-<filetime>-plan.pdf"; Path.GetFileName
                    // drops any folder part the client sent.
                    filename = other.CompanyId + "-" + DateTime.Now.ToFileTime() + "-" + Path.GetFileName(file.FileName);
                    filePath = Path.Combine(_hostingEnvironment.ContentRootPath + "\\Documents\\" + other.CompanyId + "\\Other", filename);
                    MailAttachments.Add(file);

                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }
                    var request = _httpContextAccessor.HttpContext.Request;
                    var absoluteUri = request.Scheme + "://" + request.Host.ToUriComponent();
                    // Replaces the disk path with a download link. The link is the request scheme
                    // and host, then the applicationIISName setting placed directly before "api/",
                    // so any slash between them must come from that setting, then the company id,
                    // "Other" and the stored file name.
                    filePath = absoluteUri + "/" + _Configuration["applicationIISName"].ToString() + "api/Download/DownloadPdfFile/" + other.CompanyId + "/Other/"  +filename;
                    Files = new Files
                    {
                        OtherId = other.Id,
                        Screen_Type = "Other",
                        File_Type = FileType,
                        File_Path = filePath,
                        File_Name = file.FileName,
                        CreatedDate = DateTime.Now,
                        UpdatedDate = DateTime.Now,                    
                        CreateUser = "",
                        UpdatedUser = ""
                    };
                    _uow.Add(Files);
                    await _uow.CommitAsync();
                }
            }
            return Files;
        }
        #endregion
    }
}
