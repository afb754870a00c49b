/*
 * Stores and reads company signature records and the files uploaded with them. GetQuery is the
 * base for every read: it hides soft-deleted signatures and loads only attached files not marked
 * deleted. Create and Update commit the signature row first and then hand any uploads to
 * SaveFiles. SaveFiles writes each non-empty file under the content root's
 * Documents/{CompanyId}/Signature folder and records a Files row holding a download URL built from
 * the current request. Delete only sets the IsDeleted flag.
 */
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Api.Models;
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    public class SignatureQueryProcessor : ISignatureQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private FenvovanContext _context;
        public IConfiguration Configuration { get; }
        public IConfiguration _Configuration { get; }
        private List<IFormFile> MailAttachments = new List<IFormFile>();
        public SignatureQueryProcessor(IUnitOfWork uow, IHostingEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, FenvovanContext context, IConfiguration configuration)
        {
            _uow = uow;
            _hostingEnvironment = hostingEnvironment;
            _context = context;
            _httpContextAccessor = httpContextAccessor;
            _Configuration = configuration;
        }
        public IQueryable<Signature> Get()
        {
            return GetQuery();
        }
        private IQueryable<Signature> GetQuery()
        {
            // The filtered Include loads only the non-deleted Files of each signature. The outer
            // Where drops signatures that are themselves deleted.
            return _uow.Query<Signature>().Include(x => x.Files.Where(z => !z.IsDeleted)).Where(x => !x.IsDeleted);
        }
        public IQueryable<Signature> Get(int id)
        {
            // The id here is a company id, not a signature id, so this can return several
            // signatures.
            return GetQuery().Where(x => x.CompanyId == id);
        }
        public async Task<Signature> Create(SignatureDTO model)
        {

            var File_Type = "";

            Signature Signature = new Signature
            {
                CompanyId = model.CompanyId,
                IsDeleted = false,
                CreatedDate = System.DateTime.Now,
                UpdatedDate = System.DateTime.Now,
                CreateUser = model.CreatedBy,
                UpdatedUser = model.UpdatedBy
            };
            _uow.Add(Signature);
            // The commit runs before SaveFiles because each Files row copies Signature.Id into
            // SignatureId.
            await _uow.CommitAsync();
            if (model.Signature_Upload != null)
            {
                File_Type = "Signature_Upload";
                await SaveFiles(model.Signature_Upload, Signature, File_Type);
            }
            return Signature;
        }
        public async Task<Signature> Update(int id, SignatureDTO model)
        {
            var File_Type = "";
            // Going through GetQuery means a soft-deleted signature is reported as not found.
            var Signature = GetQuery().FirstOrDefault(x => x.Id == id);
            if (Signature == null)
            {
                throw new NotFoundException("Signature details not found");
            }

            Signature.CompanyId = model.CompanyId;
            Signature.IsDeleted = false;
            Signature.UpdatedDate = System.DateTime.Now;
            Signature.UpdatedUser = model.UpdatedBy;

            _uow.Update(Signature);
            await _uow.CommitAsync();
            // New uploads are added next to the signature's existing files; earlier Files rows are
            // kept.
            if (model.Signature_Upload != null)
            {
                File_Type = "Signature_Upload";
                await SaveFiles(model.Signature_Upload, Signature, File_Type);
            }
            return Signature;
        }
        public async Task Delete(int id)
        {
            var Signature = GetQuery().FirstOrDefault(u => u.Id == id);
            if (Signature == null)
            {
                throw new NotFoundException("Signature details not found");
            }

            if (Signature.IsDeleted) return;
            // This is a soft delete: the row stays in the table but GetQuery no longer returns it.
            Signature.IsDeleted = true;
            await _uow.CommitAsync();
        }
        public async Task<Files> SaveFiles(List<IFormFile> formFile, Signature Signature, string FileType)
        {
            var filePath = "";
            var filename = "";
            Files Files = new Files();
            // The folder is checked once, before the loop. The path is joined with backslash
            // separators.
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\Documents\\" + Signature.CompanyId.ToString() + "\\Signature"))
            {
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\Documents\\" + Signature.CompanyId.ToString() + "\\Signature");
            }
            foreach (var file in formFile)
            {
                filePath = "";

                // Zero-length uploads are skipped, so they produce neither a disk file nor a Files
                // row.
                if (file.Length > 0)
                {
                    filename = Signature.CompanyId.ToString() + "-" + System.DateTime.Now.ToFileTime().ToString() + "-" + Path.GetFileName(file.FileName);
                    filePath = Path.Combine(_hostingEnvironment.ContentRootPath + "\\Documents\\" + Signature.CompanyId.ToString() + "\\Signature", filename);
                    MailAttachments.Add(file);
                    // FileMode.Create overwrites a file that already has the same name.
                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }
                    var request = _httpContextAccessor.HttpContext.Request;
                    var absoluteUri = request.Scheme + "://" + request.Host.ToUriComponent();
                    filePath = absoluteUri + "/" + _Configuration["applicationIISName"].ToString() + "api/Download/DownloadPdfFile/" + Signature.CompanyId.ToString() + "/Signature/" + filename;
                    Files = new Files
                    {
                        SignatureId = Signature.Id,
                        Screen_Type = "Signature",
                        File_Type = FileType,
                        File_Path = filePath,
                        File_Name = file.FileName,
                        CreatedDate = System.DateTime.Now,
                        UpdatedDate = System.DateTime.Now,
                        CreateUser = "",
                        UpdatedUser = ""
                    };
                    _uow.Add(Files);
                    // Each file is committed on its own, so a failure partway through leaves the
                    // earlier files saved.
                    await _uow.CommitAsync();
                }
            }
            // Returns the Files entity of the last file saved, or an empty Files if no file was
            // written.
            return Files;
        }
    }
}
