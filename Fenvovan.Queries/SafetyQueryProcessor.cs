/*
 * Manages a company's safety questionnaire records and notifies people by email when one is
 * submitted. Create and Update first save the Safety row. Next they pass each attached upload list
 * to SaveFiles, which writes the files to disk, records them as Files rows and adds them to the
 * MailAttachments list. Last, they look up the company's organisation contact. Unless the save is
 * an autosave for a non-supplier, no mail goes out. For a non-supplier save, the safety user and
 * the subcontractor contact get mails built from HTML templates by the Fill_* helpers, with the
 * collected uploads attached. Reads use GetQuery, which hides soft-deleted records and their
 * deleted files.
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
    /// Performs CRUD on Safety rows, stores their uploaded files and sends the notification mails
    /// that go with a submission.
    /// </summary>
    public class SafetyQueryProcessor : ISafetyQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IMailService mailService;
        private readonly MailSettings _mailSettings;
        private readonly IOrganizationQueryProcessor _query;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private FenvovanContext _context;

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Shared between SaveFiles and the mail-sending code in Create and Update. Every upload
        /// that SaveFiles stores is appended here, and each mail attaches the whole list. The shown
        /// code never clears it, so what it holds depends on how long this instance lives.
        /// </summary>
        private List<IFormFile> MailAttachments = new List<IFormFile>();

        public IConfiguration _Configuration { get; }

        public SafetyQueryProcessor(IUnitOfWork uow, IMailService mailService, Microsoft.Extensions.Options.IOptions<MailSettings> mailSettings, IHostingEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IOrganizationQueryProcessor query, FenvovanContext context, IConfiguration configuration)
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

        public IQueryable<Safety> Get()
        {
            return GetQuery();
        }
        private IQueryable<Safety> GetQuery()
        {
            // Filtered Include: only Files with IsDeleted false come back with each Safety, and
            // soft-deleted Safety rows are left out.
            return _uow.Query<Safety>().Include(a => a.Files.Where(z => z.IsDeleted == false)).Where(x => !x.IsDeleted);
        }
        /// <summary>
        /// The id is a CompanyId, so this gives all non-deleted Safety records of that company.
        /// </summary>
        public IQueryable<Safety> Get(int id)
        {
            return GetQuery().Where(x => x.CompanyId == id);
        }
        public async Task<Safety> Create(SafetyDTO model, string SafetyUserName, string SafetyUserMail, string RiskUserName, string RiskUserMail, string MBPLink)
        {
            string File_Type = "";
            string mailcontent = "";
            string SubContractorName = "";
            string SubContractormail = "";
            string SubContractorVendorID = "";
            var Safety = new Safety
            {
                CompanyId = model.CompanyId,
                Is_Supplier = model.Is_Supplier,
                Is_Safety_Officer = model.Is_Safety_Officer,
                Safety_Officer_Name = model.Safety_Officer_Name,
                Safety_Officer_Phone = model.Safety_Officer_Phone,
                Safety_Officer_Phone_Ext = model.Safety_Officer_Phone_Ext,
                Safety_Officer_Email = model.Safety_Officer_Email,
                Is_Safety_Program = model.Is_Safety_Program,
                Is_Drug_Testing_Policy = model.Is_Drug_Testing_Policy,
                Number_Of_Employees = model.Number_Of_Employees,
                Is_OSHA = model.Is_OSHA,
                OSHA_AddInfo = model.OSHA_AddInfo,
                IsDeleted = false,
                CreatedDate=System.DateTime.Now,
                UpdatedDate=System.DateTime.Now,
                CreateUser=model.CreatedBy,
                UpdatedUser = model.UpdatedBy,
                TRIR_LastYear_Upload = model.TriR_Info_LastYear,
                TRIR_TwoYears_Upload = model.triR_Info_TwoYears,
                TRIR_ThreeYears_Upload = model.triR_Info_ThreeYears,
                EMR_LastYear_Upload = model.EMR_LastYear_Upload,
                EMR_TwoYears_Upload = model.EMR_TwoYears_Upload,
                EMR_ThreeYears_Upload = model.EMR_ThreeYears_Upload,
                Citation=model.Citation,
                isnumber_Of_Employees=model.isnumber_Of_Employees
            };
            // The row is committed before any upload, so SaveFiles gets a saved record whose Id it
            // copies into each Files.SafetyId.
            _uow.Add(Safety);
            await _uow.CommitAsync();
            // Upload Files
            if (model.Safety_Program_Upload != null)
            {
                // Each non-null upload list is stored under its own File_Type tag. A list that is
                // present but empty produces no Files rows.
                File_Type = "Safety_Program_Upload";
                await SaveFiles(model.Safety_Program_Upload, Safety, File_Type);
            }
            if (model.Drug_Testing_Upload != null)
            {
                File_Type = "Drug_Testing_Upload";
                await SaveFiles(model.Drug_Testing_Upload, Safety, File_Type);
            }
            if (model.OSHA_LastYear_Upload != null)
            {
                File_Type = "OSHA_LastYear_Upload";
                await SaveFiles(model.OSHA_LastYear_Upload, Safety, File_Type);
            }
            if (model.OSHA_TwoYears_Upload != null)
            {
                File_Type = "OSHA_TwoYears_Upload";
                await SaveFiles(model.OSHA_TwoYears_Upload, Safety, File_Type);
            }
            if (model.OSHA_ThreeYears_Upload != null)
            {
                File_Type = "OSHA_ThreeYears_Upload";
                await SaveFiles(model.OSHA_ThreeYears_Upload, Safety, File_Type);
            }
            if (model.EMR_Verification_Upload != null)
            {
                File_Type = "EMR_Verification_Upload";
                await SaveFiles(model.EMR_Verification_Upload, Safety, File_Type);
            }
            // If the company has several organisation rows, the last one read supplies the
            // contact. If it has none, all three values stay empty, and then the subcontractor
            // mail below is skipped.
            var organisation = _query.Get(model.CompanyId);
            foreach (Organization org in organisation)
            {
                SubContractorName = org.Contact_Name;
                SubContractormail = org.Contact_Email;
                SubContractorVendorID = org.VendorID.ToString();
            }
            // Any exception raised while building or sending the mails is caught and discarded, so
            // the saved Safety record is returned even when notification fails.
            try
            {
                // Autosaves store data and files but never send mail.
                if (!model.IsAutosave)
                {
                    // The check ignores case, so "no", "No" and "NO" all match. A null Is_Supplier
                    // does not match, and then no mail is sent.
                    if (model.Is_Supplier?.ToUpper() == "NO")
                    {
                        if (!string.IsNullOrEmpty(SafetyUserMail))
                        {
                            mailcontent = Fill_Safety_Content(SafetyUserName, SubContractorName, SubContractorVendorID, MBPLink);

                            // The subject comes from the configured display name, and Attachments
                            // holds every file this instance has collected so far, not only this
                            // request's uploads.
                            var Mail = new MailRequest
                            {
                                Subject = _mailSettings.DisplayName,
                                Attachments = MailAttachments,
                                Body = mailcontent,
                                ToEmail = SafetyUserMail
                            };
                            await mailService.SendEmailAsync(Mail);
                        }

                        // The second mail goes to the organisation contact and uses the
                        // subcontractor-facing template.
                        if (!string.IsNullOrEmpty(SubContractormail))
                        {
                            mailcontent = Fill_Safety_User_Content(SubContractorName, SubContractorVendorID, MBPLink);

                            var Mail = new MailRequest
                            {
                                Subject = _mailSettings.DisplayName,
                                Attachments = MailAttachments,
                                Body = mailcontent,
                                ToEmail = SubContractormail
                            };
                            await mailService.SendEmailAsync(Mail);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return Safety;
        }
        /// <summary>
        /// Mirrors Create, but it loads an existing non-deleted record by Id and overwrites its
        /// fields. The new upload lists are added to the files already stored. The same
        /// notification rules then apply.
        /// </summary>
        public async Task<Safety> Update(int id, SafetyDTO model, string SafetyUserName, string SafetyUserMail, string RiskUserName, string RiskUserMail, string MBPLink)
        {
            string File_Type = "";
            string mailcontent = "";
            string SubContractorName = "";
            string SubContractormail = "";
            string SubContractorVendorID = "";

            var Safety = GetQuery().FirstOrDefault(x=>x.Id == id);
            // Soft-deleted records are filtered out by GetQuery, so they count as not found here.
            if (Safety == null) throw new NotFoundException("Safety details not found");
            Safety.Is_Supplier = model.Is_Supplier;
            Safety.Is_Safety_Officer = model.Is_Safety_Officer;
            Safety.Safety_Officer_Name = model.Safety_Officer_Name;
            Safety.Safety_Officer_Phone = model.Safety_Officer_Phone;
            Safety.Safety_Officer_Phone_Ext = model.Safety_Officer_Phone_Ext;
            Safety.Safety_Officer_Email = model.Safety_Officer_Email;
            Safety.Is_Safety_Program = model.Is_Safety_Program;
            Safety.Is_Drug_Testing_Policy = model.Is_Drug_Testing_Policy;
            Safety.Number_Of_Employees = model.Number_Of_Employees;
            Safety.Is_OSHA = model.Is_OSHA;
            Safety.OSHA_AddInfo = model.OSHA_AddInfo;
            // CompanyId, CreatedDate and CreateUser are kept from the stored record. Only the
            // questionnaire fields and the update audit fields change.
            Safety.IsDeleted = false;
            Safety.UpdatedDate = System.DateTime.Now;
            Safety.TRIR_LastYear_Upload = model.TriR_Info_LastYear;
            Safety.TRIR_TwoYears_Upload = model.triR_Info_TwoYears;
            Safety.TRIR_ThreeYears_Upload = model.triR_Info_ThreeYears;
            Safety.EMR_LastYear_Upload = model.EMR_LastYear_Upload;
            Safety.EMR_TwoYears_Upload = model.EMR_TwoYears_Upload;
            Safety.EMR_ThreeYears_Upload = model.EMR_ThreeYears_Upload;
            Safety.Citation = model.Citation;
            Safety.UpdatedUser = model.UpdatedBy;
            Safety.isnumber_Of_Employees =model.isnumber_Of_Employees;
            _uow.Update(Safety);
            // This commit comes before the uploads, so the field changes are saved even if a file
            // write later throws.
            await _uow.CommitAsync();
            // Upload Files
            if (model.Safety_Program_Upload != null)
            {
                File_Type = "Safety_Program_Upload";
                await SaveFiles(model.Safety_Program_Upload, Safety, File_Type);
            }
            if (model.Drug_Testing_Upload != null)
            {
                File_Type = "Drug_Testing_Upload";
                await SaveFiles(model.Drug_Testing_Upload, Safety, File_Type);
            }
            if (model.OSHA_LastYear_Upload != null)
            {
                File_Type = "OSHA_LastYear_Upload";
                await SaveFiles(model.OSHA_LastYear_Upload, Safety, File_Type);
            }
            if (model.OSHA_TwoYears_Upload != null)
            {
                File_Type = "OSHA_TwoYears_Upload";
                await SaveFiles(model.OSHA_TwoYears_Upload, Safety, File_Type);
            }
            if (model.OSHA_ThreeYears_Upload != null)
            {
                File_Type = "OSHA_ThreeYears_Upload";
                await SaveFiles(model.OSHA_ThreeYears_Upload, Safety, File_Type);
            }
            if (model.EMR_Verification_Upload != null)
            {
                File_Type = "EMR_Verification_Upload";
                await SaveFiles(model.EMR_Verification_Upload, Safety, File_Type);
            }
            // The contact lookup uses the company id from the model, not the stored record's
            // CompanyId.
            var organisation = _query.Get(model.CompanyId);
            foreach (Organization org in organisation)
            {
                SubContractorName = org.Contact_Name;
                SubContractormail = org.Contact_Email;
                SubContractorVendorID = org.VendorID.ToString();
            }
            try
            {
                // Same rule as in Create: autosaves skip all mail, and only a non-supplier answer
                // of "NO" in any case triggers the two notifications.
                if(model.IsAutosave.Equals(false))
                {
                    if (model?.Is_Supplier?.ToUpper() == "NO")
                    {
                        if (!string.IsNullOrEmpty(SafetyUserMail))
                        {
                            mailcontent = Fill_Safety_Content(SafetyUserName, SubContractorName, SubContractorVendorID, MBPLink);

                            var Mail = new MailRequest
                            {
                                Subject = _mailSettings.DisplayName,
                                Attachments = MailAttachments,
                                Body = mailcontent,
                                ToEmail = SafetyUserMail
                            };
                            await mailService.SendEmailAsync(Mail);
                        }

                        if (!string.IsNullOrEmpty(SubContractormail))
                        {
                            mailcontent = Fill_Safety_User_Content(SubContractorName, SubContractorVendorID, MBPLink);

                            var Mail = new MailRequest
                            {
                                Subject = _mailSettings.DisplayName,
                                Attachments = MailAttachments,
                                Body = mailcontent,
                                ToEmail = SubContractormail
                            };
                            await mailService.SendEmailAsync(Mail);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return Safety;
        }
        public async Task Delete(int id)
        {
            var Safety = GetQuery().FirstOrDefault(u => u.Id == id);
            if (Safety == null) throw new NotFoundException("Safety details not found");
            if (Safety.IsDeleted) return;

            Safety.IsDeleted = true;

            await _uow.CommitAsync();
        }
        /// <summary>
        /// Writes each non-empty upload to &lt;content root&gt;\Documents\&lt;CompanyId&gt;\Safety
        /// and queues it as a mail attachment. It then adds a Files row with Screen_Type "Safety"
        /// and the given File_Type, and commits that row. The same code serves
        /// SafetyCommentQueryProcessor, which differs only in the folder and in Screen_Type.
        /// </summary>
        public async Task<Files> SaveFiles(List<IFormFile> formFile, Safety safety, string FileType)
        {
            string filePath = "";
            string filename = "";
            Files Files = new Files();
            // The per-company Safety folder is created on demand, before the loop needs it.
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\Documents\\" + (safety.CompanyId).ToString() + "\\Safety"))
            {
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\Documents\\" + (safety.CompanyId).ToString() + "\\Safety");
            }
            foreach (var file in formFile)
            {
                filePath = "";
                if (file.Length > 0)
                {
                    filename = (safety.CompanyId).ToString() + "-" + DateTime.Now.ToFileTime().ToString() + "-" + Path.GetFileName(file.FileName);
                    filePath = Path.Combine(_hostingEnvironment.ContentRootPath + "\\Documents\\" + (safety.CompanyId).ToString() + "\\Safety", filename);
                    MailAttachments.Add(file);
                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }
                    // Needs a live HttpContext, because the public URL is built from the current
                    // request's scheme and host.
                    var request = _httpContextAccessor.HttpContext.Request;


                    var absoluteUri = string.Concat(request.Scheme, "://", request.Host.ToUriComponent());

                    filePath = absoluteUri + "/" + _Configuration["applicationIISName"].ToString() + "api/Download/DownloadPdfFile/" + (safety.CompanyId).ToString() + "/Safety/" + filename;

                    Files = new Files
                    {
                        SafetyId = safety.Id,
                        Screen_Type = "Safety",
                        File_Type = FileType,
                        File_Path = filePath,
                        File_Name = file.FileName,
                        CreatedDate = System.DateTime.Now,
                        UpdatedDate = System.DateTime.Now,
                        CreateUser = "",
                        UpdatedUser = ""
                    };
                    _uow.Add(Files);
                    // Each upload is committed on its own, so earlier files stay saved if a later
                    // one fails.
                    await _uow.CommitAsync();
                }


            }
            // Returns the last Files row created. If no upload was stored, it returns a new,
            // unsaved Files object.
            return Files;
        }
        /// <summary>
        /// Fills the safety-team template. Each placeholder tag, such as &lt;SafetyUserName&gt;, is
        /// replaced at every place it occurs, and String.Replace removes a tag whose value is null.
        /// </summary>
        public string Fill_Safety_Content(string SafetyUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string responseMessage = "";
            // The template is read from disk on every call, so edits to the HTML file take effect
            // without a restart. A missing file raises an exception, which the callers' mail try
            // block absorbs.
            string templateContent = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Safety_Mail.html");
            responseMessage = templateContent.Replace("<SafetyUserName>", SafetyUserName);
            responseMessage = responseMessage.Replace("<SubcontractorName>", SubContractorName);
            responseMessage = responseMessage.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            responseMessage = responseMessage.Replace("<MBPLink>", MBPLink);

            return responseMessage;
        }
        /// <summary>
        /// Fills the subcontractor template. Both &lt;UserName&gt; and &lt;SubcontractorName&gt;
        /// receive the subcontractor's contact name, and the vendor id fills
        /// &lt;SubcontractorVendorID&gt;.
        /// </summary>
        public string Fill_Safety_User_Content(string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string responseMessage = "";
            string templateContent = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Safety_User_Mail.html");
            responseMessage = templateContent.Replace("<UserName>", SubContractorName);
            responseMessage = responseMessage.Replace("<SubcontractorName>", SubContractorName);
            responseMessage = responseMessage.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            return responseMessage;
        }
        /// <summary>
        /// Builds the risk-team mail body from Financial_Mail.html. It replaces the risk user's
        /// name, the subcontractor's name and vendor id, and the MBP link.
        /// </summary>
        public string Fill_Financial_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string responseMessage = "";
            string templateContent = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Financial_Mail.html");
            responseMessage = templateContent.Replace("<RiskUserName>", RiskUserName);
            responseMessage = responseMessage.Replace("<SubcontractorName>", SubContractorName);
            responseMessage = responseMessage.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            responseMessage = responseMessage.Replace("<MBPLink>", MBPLink);
            return responseMessage;
        }
        /// <summary>
        /// Builds the subcontractor-facing financial mail. The &lt;RiskUserName&gt; tag in this
        /// template receives the subcontractor's name, and the RiskUserName argument is not
        /// substituted.
        /// </summary>
        public string Fill_Financial_User_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string responseMessage = "";
            string templateContent = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Financial_User_Mail.html");
            responseMessage = templateContent.Replace("<RiskUserName>", SubContractorName);
            responseMessage = responseMessage.Replace("<SubcontractorName>", SubContractorName);
            responseMessage = responseMessage.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            responseMessage = responseMessage.Replace("<MBPLink>", MBPLink);
            return responseMessage;
        }
    }
}
