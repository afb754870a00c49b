/*
 * Keeps company project references in the unit of work, hiding soft-deleted rows from every read,
 * update and delete through one shared base query. Create works as an upsert keyed on the DTO Id,
 * and after saving it looks up the company's organization contact through the injected
 * organization query processor. Update overwrites an existing row's project fields, and Delete
 * only sets the IsDeleted flag. Two helpers fill HTML mail templates from the content root by
 * swapping placeholder tokens for names and a vendor ID.
 */
using Fenvovan.Api.Common.Email;
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Api.Models;
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    public class ReferenceQueryProcessor : IReferenceQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IMailService mailService;
        /// <summary>
        /// Bound options value, read once in the constructor.
        /// </summary>
        private readonly MailSettings _mailSettings;
        private readonly IOrganizationQueryProcessor _query;
        private FenvovanContext _context;
        public IConfiguration Configuration { get; }
        private List<IFormFile> MailAttachments = new List<IFormFile>();
        public ReferenceQueryProcessor(IUnitOfWork uow, IMailService mailService, IOptions<MailSettings> mailSettings, IHostingEnvironment hostingEnvironment, FenvovanContext context, IOrganizationQueryProcessor query)
        {
            _uow = uow;
            _hostingEnvironment = hostingEnvironment;
            _context = context;
            _query = query;
            _mailSettings = mailSettings.Value;
            this.mailService = mailService;
        }
        /// <summary>
        /// Returns a deferred query of all non-deleted references; nothing runs until the caller
        /// enumerates it.
        /// </summary>
        public IQueryable<Reference> Get()
        {
            return GetQuery();
        }

        /// <summary>
        /// Base query for every lookup in this class, so a soft-deleted reference looks the same as
        /// a missing one to Get, Create, Update and Delete.
        /// </summary>
        private IQueryable<Reference> GetQuery()
        {
            return _uow.Query<Reference>().Where(x => !x.IsDeleted);
        }


        /// <summary>
        /// The id here is a company id, not a reference id, so this returns every non-deleted
        /// reference of that company.
        /// </summary>
        public IQueryable<Reference> Get(int id)
        {
            return GetQuery().Where(x => x.CompanyId == id);
        }
        /// <summary>
        /// Inserts when item.Id is 0 and otherwise updates the matching non-deleted row, then
        /// re-reads the saved row so the caller gets its stored state.
        /// </summary>
        public async Task<Reference> Create(ReferenceDTO item)
        {
            var SubContractorName = "";
            var SubContractormail = "";
            var SubContractorVendorID = "";
            Reference Reference = new Reference();
            // An Id of 0 means a new reference; any other value must match an existing non-deleted
            // row, or NotFoundException is thrown.
            if (item.Id == 0)
            {
                Reference = new Reference
                {
                    CompanyId = item.CompanyId,
                    Type = item.Type,
                    CompletedProject = item.CompletedProject,
                    IsFenvovanProject = item.IsFenvovanProject,
                    ProjectCity = item.ProjectCity,
                    ProjectCompletion = item.ProjectCompletion,
                    ProjectContactType = item.ProjectContactType,
                    ProjectDetail = item.ProjectDetail,
                    ProjectEmail = item.ProjectEmail,
                    ProjectFenvovanContact = item.ProjectFenvovanContact,
                    ProjectName = item.ProjectName,
                    ProjectPrice = item.ProjectPrice,
                    ProjectReference = item.ProjectReference,
                    ProjectState = item.ProjectState,
                    IsDeleted = false,
                    IsOneReference = item.IsOneReference,
                    IsNoReference = item.IsNoReference,
                    CreatedDate = DateTime.Now,
                    UpdatedDate = DateTime.Now,
                    CreateUser = item.CreatedBy,
                    UpdatedUser = item.UpdatedBy
                };


                _uow.Add(Reference);
                await _uow.CommitAsync();
            }
            else
            {
                // Soft-deleted rows are filtered out here, so an Id pointing at a deleted
                // reference throws rather than restoring it.
                var UpdateReference = GetQuery().FirstOrDefault(x => x.Id == item.Id);
                if (UpdateReference == null)
                {
                    throw new NotFoundException("Reference details not found");
                }
                UpdateReference.Type = item.Type;
                UpdateReference.CompletedProject = item.CompletedProject;
                UpdateReference.IsFenvovanProject = item.IsFenvovanProject;
                UpdateReference.ProjectCity = item.ProjectCity;
                UpdateReference.ProjectCompletion = item.ProjectCompletion;
                UpdateReference.ProjectContactType = item.ProjectContactType;
                UpdateReference.ProjectDetail = item.ProjectDetail;
                UpdateReference.ProjectEmail = item.ProjectEmail;
                UpdateReference.ProjectFenvovanContact = item.ProjectFenvovanContact;
                UpdateReference.ProjectName = item.ProjectName;
                UpdateReference.ProjectPrice = item.ProjectPrice;
                UpdateReference.ProjectReference = item.ProjectReference;
                UpdateReference.ProjectState = item.ProjectState;
                UpdateReference.IsDeleted = false;
                UpdateReference.IsOneReference = item.IsOneReference;
                UpdateReference.IsNoReference = item.IsNoReference;
                // Only the update path stamps UpdatedDate and UpdatedUser; CreatedDate and
                // CreateUser are left as they were.
                UpdateReference.UpdatedDate = DateTime.Now;
                UpdateReference.UpdatedUser = item.UpdatedBy;
                await _uow.CommitAsync();
                
            }
            // CompanyId is nullable, so a DTO without a company throws InvalidOperationException
            // here, after the save has already been committed.
            var result = _query.Get(item.CompanyId.Value);

            // With several matching organizations, each pass overwrites the values, so the last
            // one enumerated wins.
            foreach (var org in result) { 
                SubContractorName = org.Contact_Name;
                SubContractormail = org.Contact_Email;
                SubContractorVendorID = org.VendorID.ToString();
            }

            // For an insert, item.Id is still 0, so the lookup uses Reference.Id as it stands
            // after the commit; for an update it uses the DTO's Id.
            Reference submittedReference = GetQuery().FirstOrDefault(x => x.Id == (item.Id == 0 ? Reference.Id : item.Id));


            return submittedReference;





        }



        /// <summary>
        /// Overwrites the project fields of an existing non-deleted reference and saves them;
        /// unlike Create, it does not touch CompanyId or the audit dates and users.
        /// </summary>
        public async Task<Reference> Update(int id, ReferenceDTO model)
        {
            Reference Reference = GetQuery().FirstOrDefault(x => x.Id == id);
            if (Reference == null)
            {
                throw new NotFoundException("Reference details not found");
            }
            Reference.Type = model.Type;
            Reference.CompletedProject = model.CompletedProject;
            Reference.IsFenvovanProject = model.IsFenvovanProject;
            Reference.ProjectCity = model.ProjectCity;
            Reference.ProjectCompletion = model.ProjectCompletion;
            Reference.ProjectContactType = model.ProjectContactType;
            Reference.ProjectDetail = model.ProjectDetail;
            Reference.ProjectEmail = model.ProjectEmail;
            Reference.ProjectFenvovanContact = model.ProjectFenvovanContact;
            Reference.ProjectName = model.ProjectName;
            Reference.ProjectPrice = model.ProjectPrice;
            Reference.ProjectReference = model.ProjectReference;
            Reference.ProjectState = model.ProjectState;
            Reference.IsOneReference = model.IsOneReference;
            Reference.IsNoReference = model.IsNoReference;
            _uow.Update(Reference);
            await _uow.CommitAsync();
            return Reference;


        }

        /// <summary>
        /// Soft delete: the row stays in the store with IsDeleted set, and from then on GetQuery
        /// hides it.
        /// </summary>
        public async Task Delete(int id)
        {
            Reference Reference = GetQuery().FirstOrDefault(u => u.Id == id);
            if (Reference == null)
            {
                throw new NotFoundException("Reference details not found");
            }

            if (Reference.IsDeleted) return;
            Reference.IsDeleted = true;
            await _uow.CommitAsync();
        }


        /// <summary>
        /// Reads the template from disk on every call, so a missing file throws from
        /// File.ReadAllText. A null argument removes its placeholder, because String.Replace treats
        /// a null replacement as empty.
        /// </summary>
        public string Fill_Reference_Content(string Contact_Person, string SubContractorName)
        {
            string BodyDetail = "";
            string HTML = File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Experience_Mail.html");
            BodyDetail = HTML.Replace("<ReferenceUserName>", Contact_Person);
            BodyDetail = BodyDetail.Replace("<SubcontractorName>", SubContractorName);
            return BodyDetail;
        }
        /// <summary>
        /// Same pattern as Fill_Reference_Content, with its own template and the vendor ID in place
        /// of the contact person.
        /// </summary>
        public string Fill_Reference_User_Content(string SubContractorName, string SubContractorVendorID)
        {
            string BodyDetail = "";
            string HTML = File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Experience_User_Mail.html");
            BodyDetail = HTML.Replace("<ReferenceUserName>", SubContractorName);
            BodyDetail = BodyDetail.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            return BodyDetail;
        }
    }
}
