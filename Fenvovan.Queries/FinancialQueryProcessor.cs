/*
 * Stores a company's financial details with its uploaded statement files, and emails the risk user
 * and the company contact when an update is marked completed. Create and Update first commit the
 * Financial row, then pass each upload list that is present to SaveFiles. SaveFiles writes the
 * files under the content root and adds one Files row per file, pointing to a download URL. Both
 * methods then read the organization's contact name, email and vendor ID, but only Update uses
 * them, filling two HTML templates and mailing each non-empty address. Reads go through GetQuery,
 * which hides soft-deleted records and their deleted files, and Delete only sets the deleted flag.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.AspNetCore.Hosting;
using Fenvovan.Api.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using Fenvovan.Api.Common.Email;
using Microsoft.Extensions.Options;
using Fenvovan.Api.Models;

namespace Fenvovan.Queries
{
    public class FinancialQueryProcessor : IFinancialQueryProcessor

    {
        private readonly IUnitOfWork  _uow;
        private readonly IMailService mailService;
        private readonly MailSettings _mailSettings;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IOrganizationQueryProcessor _query;
        public IConfiguration _Configuration { get; }

        #region Mail Attachments 
        /// <summary>
        /// SaveFiles appends each non-empty file here and the list is never cleared, so it keeps
        /// growing across calls on the same instance.
        /// </summary>
        List<IFormFile> MailAttachments = new List<IFormFile>();
        #endregion
        public FinancialQueryProcessor(IUnitOfWork uow, IMailService mailService , IOptions<MailSettings> mailSettings ,
                                     IHttpContextAccessor httpContextAccessor, IHostingEnvironment hostingEnvironment, IOrganizationQueryProcessor query, IConfiguration configuration)
        {
            _uow = uow;
            _query = query;
            _mailSettings = mailSettings.Value;
            _hostingEnvironment = hostingEnvironment;
            _httpContextAccessor = httpContextAccessor;
            this.mailService = mailService;
            this._Configuration = configuration;
        }


        public IQueryable<Financial> Get()
        {
            return GetQuery();

        }

          

        private IQueryable<Financial> GetQuery()
        {

            // An EF Core filtered include gives each Financial only its non-deleted Files, and the
            // outer filter drops deleted Financial rows; Get, Get(id), Update and Delete all build
            // on this query.
            return _uow.Query<Financial>().Include(x => x.Files.Where(z=>!z.IsDeleted)).Where(x => !x.IsDeleted);
      
        }

        private IQueryable<Risk> GetRisk()
        {
            return _uow.Query<Risk>().Where(x => !x.IsDeleted);

        }

        private IQueryable<Files> GetFiles()
        {
            return _uow.Query<Files>().Where(x => !x.IsDeleted);

        }
        public IQueryable<Financial> Get(int id)
        {
            // The match is on CompanyId, not on the Financial key, so a company with several
            // non-deleted records returns all of them.
            var obj = GetQuery().Where(x=>x.CompanyId==id);

            // Any runs one database query to test for a match, and the returned query runs again
            // when the caller enumerates it; no match throws NotFoundException.
            if (obj.Any())
            {
                return obj;
            }
            else

            {
                throw new NotFoundException("Financial details not found");
            }
        }



        public async Task<Financial> Create(FinancialDTO model,string RiskUserName, string RiskUserMail,string MBPLink)
        {
            string File_Type = "";
            string SubContractorName = "";
            string SubContractormail = "";
            string SubContractorVendorID = "";
            
            // A new record starts undeleted, with both timestamps set to local server time; the
            // upload lists in the DTO are handled only after the row exists.
            var Financial = new Financial
            {
                CompanyId = model.CompanyId,
                Is_Independent_CPA=model.Is_Independent_CPA,
                Is_CPA=model.Is_CPA,
                IS_Extended_Credit=model.IS_Extended_Credit,
                Appr_CreditValue=model.Appr_CreditValue,
                Appr_CreditValue_Used=model.Appr_CreditValue_Used,
                Bank_Name=model.Bank_Name,
                Bank_Contact_Personnnel=model.Bank_Contact_Personnnel,
                Bank_Contact_email=model.Bank_Contact_email,
                Bank_Contact_phone=model.Bank_Contact_phone,
   
                IsDeleted = false,
                CreatedDate=DateTime.Now ,
                UpdatedDate=DateTime.Now,
                CreateUser= model.CreatedBy,
                UpdatedUser= model.UpdatedBy
   


            };
            _uow.Add(Financial);
            // Committing before the files are saved gives Financial its generated Id, which
            // SaveFiles writes into each Files row as FinancialId.
            await _uow.CommitAsync();

            #region Save Files
            // Each upload list is saved only when it is present, and it is tagged with a File_Type
            // string that tells the four upload kinds apart within the same folder and table.
            if (model.Internal_Balance_Upload != null)
            {
                File_Type = "Internal_Balance_Upload";
                await SaveFiles(model.Internal_Balance_Upload, Financial,File_Type);

            }
            if (model.Internal_Profit_Upload != null)
            {
                File_Type = "Internal_Profit_Upload";
                await SaveFiles(model.Internal_Profit_Upload, Financial,File_Type);
            }
            if (model.WIP_Upload != null)

            {
                File_Type = "WIP_Upload";
                await SaveFiles(model.WIP_Upload, Financial, File_Type);

            }

            if (model.cpa_auditReviewed != null)
            {
                File_Type = "CPA_Upload";
                await SaveFiles(model.cpa_auditReviewed, Financial, File_Type);

            }
            var org = _query.Get(model.CompanyId);

            // When the organization query yields several rows, the loop keeps the last one's
            // contact values; when it yields none, the three strings stay empty.
            foreach(Organization o in org)
            {
                SubContractorName = o.Contact_Name;
                SubContractormail = o.Contact_Email;
                SubContractorVendorID = o.VendorID.ToString();
            }

            #endregion

            return Financial;
        }

        public async Task<Financial> Update(int id, FinancialDTO model,string RiskUserName, string RiskUserMail, string MBPLink)
        {
            string File_Type = "";
            string mailcontent = "";
            string SubContractorName = "";
            string SubContractormail = "";
            string SubContractorVendorID = "";

            // GetQuery skips soft-deleted rows, so a deleted id ends in NotFoundException just
            // like a missing one.
            var Financial = GetQuery().FirstOrDefault(x => x.Id == id);

            if (Financial == null)
            {
                throw new NotFoundException("Financial details not found");
            }
            // CompanyId, CreatedDate and CreateUser keep their stored values; only the financial
            // and bank fields and the update stamps are overwritten.
            Financial.Is_Independent_CPA = model.Is_Independent_CPA;
            Financial.Is_CPA = model.Is_CPA;
            Financial.IS_Extended_Credit = model.IS_Extended_Credit;
            Financial.Appr_CreditValue = model.Appr_CreditValue;
            Financial.Appr_CreditValue_Used = model.Appr_CreditValue_Used;
            Financial.Bank_Name = model.Bank_Name;
            Financial.Bank_Contact_Personnnel = model.Bank_Contact_Personnnel;
            Financial.Bank_Contact_email = model.Bank_Contact_email;
            Financial.Bank_Contact_phone = model.Bank_Contact_phone;
            Financial.IsDeleted = false;
            Financial.UpdatedDate = DateTime.Now;
            Financial.UpdatedUser = model.UpdatedBy;
            _uow.Update(Financial);
            // The field changes are committed before any file is written, so a later file failure
            // leaves them saved.
            await _uow.CommitAsync();

            #region Save Files
            if (model.Internal_Balance_Upload != null)
            {
                File_Type = "Internal_Balance_Upload";
                await SaveFiles(model.Internal_Balance_Upload, Financial, File_Type);

            }
            if (model.Internal_Profit_Upload != null)
            {
                File_Type = "Internal_Profit_Upload";
                await SaveFiles(model.Internal_Profit_Upload, Financial, File_Type);
            }
            if (model.WIP_Upload != null)

            {
                File_Type = "WIP_Upload";
                await SaveFiles(model.WIP_Upload, Financial, File_Type);

            }

            if (model.cpa_auditReviewed != null)
            {
                File_Type = "CPA_Upload";
                await SaveFiles(model.cpa_auditReviewed, Financial, File_Type);

            }
            var org = _query.Get(model.CompanyId);

            // These contact values feed both mail bodies and the second recipient address below.
            foreach (Organization o in org)
            {
                SubContractorName = o.Contact_Name;
                SubContractormail = o.Contact_Email;
                SubContractorVendorID = o.VendorID.ToString();
            }

            #endregion

            #region Trigger Mail
            // Mail is sent only when IsCompleted is true; saving with it unset still stores the
            // record and its files.
            if (model.IsCompleted == true)

            {
                // Both sends share one try block, so an exception on the first mail skips the
                // second, and no mail error stops Update from returning the saved record.
                try
                {
                    if (!string.IsNullOrEmpty(RiskUserMail))
                    {
                        // The risk user receives the Financial_Mail template.
                        mailcontent = Fill_Financial_Content(RiskUserName, SubContractorName, SubContractorVendorID, MBPLink);

                        var Mail = new MailRequest()
                        {
                            Subject = _mailSettings.DisplayName,
                            Body = mailcontent,
                            ToEmail = RiskUserMail

                        };
                        await mailService.SendEmailAsync(Mail);


                    }

                    if (!string.IsNullOrEmpty(SubContractormail))

                    {
                        // The company contact receives the Financial_User_Mail template.
                        mailcontent = Fill_Financial_User_Content(RiskUserName, SubContractorName, SubContractorVendorID, MBPLink);

                        var Mail = new MailRequest()
                        {
                            Subject = _mailSettings.DisplayName,
                            Body = mailcontent,
                            ToEmail = SubContractormail

                        };
                        await mailService.SendEmailAsync(Mail);


                    }
                }
                catch(Exception)
                {
                    // mail errors are ignored.
                }



            }
            #endregion

            return Financial;
        }
        public async Task Delete(int id)
        {
            // This is a soft delete: the row stays in the table with IsDeleted set, and GetQuery
            // hides it from then on; an id that is not found throws NotFoundException.
            var Financial = GetQuery().FirstOrDefault(u => u.Id == id);
            if (Financial == null)
            {
                throw new NotFoundException("Financial details not found");
            }
            if (Financial.IsDeleted)
                return;
            Financial.IsDeleted = true;
            await _uow.CommitAsync();
        }



        #region Save Files

        /// <summary>
        /// Writes each non-empty upload under ContentRoot\Documents\{CompanyId}\Financial and
        /// commits one Files row per file. It returns the last row added, or an empty Files when no
        /// file had content. The caller must already have committed financial so that its Id is
        /// set.
        /// </summary>
        public async Task<Files> SaveFiles(List<IFormFile> formFile,  Financial financial,string FileType)
        {
            string filePath = "";
            string filename = "";

            Files Files = new Files();
            //create folder if not exist
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\Documents\\" + financial.CompanyId.ToString() + "\\Financial"))
            {
                // The folder path uses literal backslash separators, and CreateDirectory also
                // creates any missing parent folders.
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\Documents\\" + financial.CompanyId.ToString() + "\\Financial");
            }

            foreach (IFormFile file in formFile)
            {
                filePath = "";
                // A zero-length file is skipped entirely: nothing is written to disk and no row is
                // added.
                if (file.Length > 0)
                {
                    //get file name
                    filename = financial.CompanyId.ToString() + "-" + DateTime.Now.ToFileTime().ToString() + "-" + Path.GetFileName(file.FileName);
                    filePath = Path.Combine(_hostingEnvironment.ContentRootPath + "\\Documents\\" + financial.CompanyId.ToString() + "\\Financial", filename);

                    #region FileAttachment - Mail
                    MailAttachments.Add(file);
                    #endregion

                    // FileMode.Create overwrites a file that already has this name.
                    using (Stream fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }

                    // The disk path is replaced by a download URL built from the current request's
                    // scheme and host, so this needs an active HTTP request.
                    var request = _httpContextAccessor.HttpContext.Request;
                    var absoluteUri = request.Scheme + "://" + request.Host.ToUriComponent();

                    filePath = absoluteUri + "/" + _Configuration["applicationIISName"].ToString() + "api/Download/DownloadPdfFile/" + financial.CompanyId.ToString() + "/Financial/" + filename;

                    // File_Name keeps the client's original name, while File_Path points at the
                    // stamped copy; CreateUser and UpdatedUser are left empty.
                    Files = new Files
                    {
                        FinancialId = financial.Id,
                        Screen_Type = "Financial",
                        File_Type = FileType,
                        File_Path = filePath,
                        File_Name = file.FileName,
                        CreatedDate = DateTime.Now,
                        UpdatedDate = DateTime.Now,
                        CreateUser = "",
                        UpdatedUser = ""

                    };
                    _uow.Add(Files);
                    // Each file commits on its own, so a failure on a later file leaves the
                    // earlier files saved on disk and in the table.
                    await _uow.CommitAsync();
                }
            }


            return Files;

        }
        #endregion

        #region Mail Body 

        public string Fill_Financial_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID,string MBPLink)
        {

            var mailbody = "";
            // The template is read from disk on every call. String.Replace swaps every occurrence
            // of each literal placeholder token, and a null value removes the token.
            var content = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Financial_Mail.html");

            mailbody = content.Replace("<RiskUserName>", RiskUserName);
            mailbody = mailbody.Replace("<SubcontractorName>", SubContractorName);
            mailbody = mailbody.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            mailbody = mailbody.Replace("<MBPLink>", MBPLink);

            return mailbody;
        }

        public string Fill_Financial_User_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {

            var mailbody = "";
            var content = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Financial_User_Mail.html");
            // Unlike the risk template, the <RiskUserName> token here is filled with the
            // subcontractor name.
            mailbody = content.Replace("<RiskUserName>", SubContractorName);
            mailbody = mailbody.Replace("<SubcontractorName>", SubContractorName);
            mailbody = mailbody.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            mailbody = mailbody.Replace("<MBPLink>", MBPLink);

            return mailbody;
        }
        #endregion
    }


}
