/*
 * Handles Personnel records through the unit of work and stores uploaded quality-control documents
 * for them. Reads go through GetQuery, which skips soft-deleted rows and loads each record's
 * non-deleted Files along with it. Create and Update save the record and commit it first, then
 * pass any QCP_Attachment files to SaveFiles. SaveFiles writes each file under the content root
 * and commits a Files row per file, linked by PersonnelId and carrying a download URL built from
 * the request and configuration. Delete only sets the IsDeleted flag.
 */
using Fenvovan.Api.Common;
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
using System.Security.Claims;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    public class PersonnelQueryProcessor : IPersonnelQueryProcessor
    {
        #region Property
        private readonly IUnitOfWork _uow;
        private readonly IOrganizationQueryProcessor _query;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private FenvovanContext _context = null;
        public IConfiguration Configuration { get; }
        public IConfiguration _Configuration { get; }
        private List<IFormFile> MailAttachments = new List<IFormFile>();
        #endregion

        #region Constructor
        public PersonnelQueryProcessor(IUnitOfWork uow, IHostingEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor,
            IOrganizationQueryProcessor query,
            FenvovanContext context, IConfiguration configuration)
        {
            _uow = uow;
            _query = query;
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
        public IQueryable<Personnel> Get()
        {
            return GetQuery();
        }

        /// <summary>
        /// Get Query
        /// </summary>
        /// <returns></returns>
        private IQueryable<Personnel> GetQuery()
        {
            // Filtered Include: only Files rows whose IsDeleted is false are loaded into each
            // Personnel's Files collection, and soft-deleted Personnel rows are excluded entirely.
            return _uow.Query<Personnel>().Include(x => x.Files.Where(z=> z.IsDeleted == false)).Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Get 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IQueryable<Personnel> Get(int id)
        {
            // The id is matched against CompanyId, so this returns all non-deleted Personnel of
            // that company with their active files, not a single record.
            return GetQuery().Where(x => x.CompanyId == id);
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<Personnel> Create(PersonnelDTO model)
        {
            string File_Type = "";
            // CreateUser and UpdatedUser come from the DTO here, while SaveFiles leaves them empty
            // on the Files rows it creates.
            var Personnel = new Personnel
            {
                CompanyId = model.CompanyId,
                Proposed_OP_Name = model.Proposed_OP_Name,
                Proposed_OP_Title = model.Proposed_OP_Title,
                Proposed_OP_Years = model.Proposed_OP_Years,
                Proposed_OP_Experience = model.Proposed_OP_Experience,
                Additional_OP_Name = model.Additional_OP_Name,
                Additional_OP_Title = model.Additional_OP_Title,
                Additional_OP_Years = model.Additional_OP_Years,
                Additional_OP_Experience = model.Additional_OP_Experience,
                Is_QCP = model.Is_QCP,
                Is_OwnEmployee = model.Is_OwnEmployee,
                Is_TempLabor = model.Is_TempLabor,
                Work_Types = model.Work_Types,
                Is_Criminal_Indictment = model.Is_Criminal_Indictment,
                Criminal_Indictment_Info = model.Criminal_Indictment_Info,
                Is_Federal = model.Is_Federal,
                Federal_Info = model.Federal_Info,
                Is_Violation_Of_State = model.Is_Violation_Of_State,
                Violation_Of_State_Info = model.Violation_Of_State_Info,
                IsDeleted = false,
                CreatedDate = DateTime.Now,
                UpdatedDate = DateTime.Now,
                CreateUser = model.CreatedBy,
                UpdatedUser = model.UpdatedBy
            };
            _uow.Add(Personnel);
            // Commit comes before SaveFiles so that Personnel.Id is populated by then; SaveFiles
            // copies it into PersonnelId.
            await _uow.CommitAsync();
            // Only a non-null list is passed on; the stored File_Type "Quality_Control_Plan" tags
            // these rows among the record's files.
            if (model.QCP_Attachment is not null)
            {
                File_Type = "Quality_Control_Plan";
                await SaveFiles(model.QCP_Attachment, Personnel,File_Type);
            }
            return Personnel;
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<Personnel> Update(int id, PersonnelDTO model)
        {
            string File_Type = "";
            // The lookup goes through GetQuery, so the record's active Files are loaded too and
            // soft-deleted records throw NotFoundException.
            var Personnel = GetQuery().FirstOrDefault(x => x.Id == id);
            if (Personnel is null)
            {
                throw new NotFoundException("Personnel details not found");
            }
            // All editable fields are overwritten from the DTO, including nulls; CompanyId,
            // CreatedDate and CreateUser keep their first stored values.
            Personnel.Proposed_OP_Name = model.Proposed_OP_Name;
            Personnel.Proposed_OP_Title = model.Proposed_OP_Title;
            Personnel.Proposed_OP_Years = model.Proposed_OP_Years;
            Personnel.Proposed_OP_Experience = model.Proposed_OP_Experience;
            Personnel.Additional_OP_Name = model.Additional_OP_Name;
            Personnel.Additional_OP_Title = model.Additional_OP_Title;
            Personnel.Additional_OP_Years = model.Additional_OP_Years;
            Personnel.Additional_OP_Experience = model.Additional_OP_Experience;
            Personnel.Is_QCP = model.Is_QCP;
            Personnel.Is_OwnEmployee = model.Is_OwnEmployee;
            Personnel.Is_TempLabor = model.Is_TempLabor;
            Personnel.Work_Types = model.Work_Types;
            Personnel.Is_Criminal_Indictment = model.Is_Criminal_Indictment;
            Personnel.Criminal_Indictment_Info = model.Criminal_Indictment_Info;
            Personnel.Is_Federal = model.Is_Federal;
            Personnel.Federal_Info = model.Federal_Info;
            Personnel.Is_Violation_Of_State = model.Is_Violation_Of_State;
            Personnel.Violation_Of_State_Info = model.Violation_Of_State_Info;
            Personnel.IsDeleted = false;
            Personnel.UpdatedDate = DateTime.Now;
            Personnel.UpdatedUser = model.UpdatedBy;
            _uow.Update(Personnel);
            await _uow.CommitAsync();
            if (model.QCP_Attachment is not null)
            {
                File_Type = "Quality_Control_Plan";
                // New attachments are added to the existing files; earlier Files rows are left as
                // they are.
                await SaveFiles(model.QCP_Attachment, Personnel, File_Type);
            }
            return Personnel;
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task Delete(int id)
        {
            // GetQuery hides soft-deleted rows, so deleting an id a second time ends in
            // NotFoundException.
            var Personnel = GetQuery().FirstOrDefault(u => u.Id == id);
            if (Personnel is null)
            {
                throw new NotFoundException("Personnel details not found");
            }

            if (Personnel.IsDeleted == true)
                return;

            // Only the Personnel row is flagged; its Files rows and the files on disk stay as they
            // are.
            Personnel.IsDeleted = true;
            
            await _uow.CommitAsync();
        }

        /// <summary>
        /// For each non-empty file: write it to disk, build its download URL, then add and commit
        /// one Files row. A failure part-way leaves the earlier files saved and recorded. The
        /// result is the last committed row, or an unsaved empty Files when nothing was written.
        /// </summary>
        public async Task<Files> SaveFiles(List<IFormFile> formFile, Personnel personnel, string FileType)
        {
            var filePath = "";
            var filename = "";
            var Files = new Files();

            // Target folder is ContentRootPath\Documents\{CompanyId}\Personnel, created only when
            // it does not yet exist.
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\Documents\\" + personnel.CompanyId + "\\Personnel"))
            {
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\Documents\\" + personnel.CompanyId + "\\Personnel");
            }
            foreach (IFormFile file in formFile)
            {
                filePath = "";
                // Zero-length uploads are skipped without a Files row or a file on disk.
                if (file.Length > 0)
                {
                    // Stored name is CompanyId, then DateTime.Now.ToFileTime(), then the client
                    // file name without any folder part, e.g. company 12 and "qcp.pdf" give
                    // "12-<filetime>-qcp.pdf".
                    filename = personnel.CompanyId + "-" + DateTime.Now.ToFileTime() + "-" + Path.GetFileName(file.FileName);
                    filePath = Path.Combine(_hostingEnvironment.ContentRootPath + "\\Documents\\" + personnel.CompanyId + "\\Personnel", filename);
                    MailAttachments.Add(file);

                    // FileMode.Create overwrites any existing file with the same name.
                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }
                    var request = _httpContextAccessor.HttpContext.Request;
                    var absoluteUri = request.Scheme + "://" + request.Host.ToUriComponent();
                    filePath = absoluteUri + "/" + _Configuration["applicationIISName"].ToString() + "api/Download/DownloadPdfFile/" + personnel.CompanyId + "/Personnel/"  + filename;
                    Files = new Files
                    { 
                        PersonnelId = personnel.Id,
                        Screen_Type = "Personnel",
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
