/*
 * Reads and writes subcontractor organization records for a prequalification workflow, using an EF
 * Core context and a unit of work side by side. Dashboard methods count organizations by
 * prequalification status and list recent or pending ones. Two screen-status methods load every
 * section of one company's application and grade each section as Completed or Inprogress. Create,
 * Update, UpdateStatus and Delete change the Organization row through the unit of work, and
 * CommitAsync persists each change. UpdateStatus also adds Risk or InterimReview rows and sends
 * notification mail; the Fill_ methods build those mail bodies from HTML templates under the
 * content root by replacing placeholders.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Fenvovan.Api.Common.Email;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Fenvovan.Api.Common.Exceptions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Fenvovan.Api.Models;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Implements IOrganizationQueryProcessor. The dashboard and screen-status methods query the
    /// injected context directly. The lookup and change methods go through the unit of work's
    /// Query&lt;T&gt; via the private Get* helpers, which add the IsDeleted filter. Because of this
    /// split, soft-deleted rows are excluded by the helpers but not always by the direct context
    /// queries.
    /// </summary>
    public class OrganizationQueryProcessor : IOrganizationQueryProcessor
    {
        private readonly IMailService mailService;
        private readonly IUnitOfWork _uow;
        /// <summary>
        /// Only DisplayName is read from these settings, and it is used as the subject of most
        /// outgoing mail. The safety officer mail uses a fixed subject instead.
        /// </summary>
        private readonly MailSettings _mailSettings;
        /// <summary>
        /// Gives SaveFiles the current request, so it can build an absolute download URL from the
        /// request's scheme and host. SaveFiles therefore has to run while an HTTP request is being
        /// handled.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// The EF Core context used directly by the dashboard and screen-status queries and by the
        /// calculation lookups in UpdateStatus, in parallel with _uow. It is assigned once in the
        /// constructor.
        /// </summary>
        private FenvovanContext _context;

        /// <summary>
        /// ContentRootPath from this environment anchors two folders: the Documents folder that
        /// receives uploads and the MailTemplates folder that every Fill_ method reads.
        /// </summary>
        private readonly IHostingEnvironment _hostingEnvironment;
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Holds the injected configuration. SaveFiles reads the applicationIISName key from it
        /// when it builds download URLs.
        /// </summary>
        public IConfiguration _Configuration { get; }

        /// <summary>
        /// Every dependency comes from injection. Only the resolved Value of the mail options is
        /// kept, so later reads use that object instead of going back to the options wrapper.
        /// </summary>
        public OrganizationQueryProcessor(IUnitOfWork uow, IMailService mailService, FenvovanContext context,
            IOptions<MailSettings> mailSettings, IHostingEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
        {
            _uow = uow;
            _context = context;
            _hostingEnvironment = hostingEnvironment;
            _mailSettings = mailSettings.Value;
            _httpContextAccessor = httpContextAccessor;
            this.mailService = mailService;
            _Configuration = configuration;
        }

        /// <summary>
        /// Builds a role dashboard summary from four queries on Organization: a count outside the
        /// three risk-review statuses, a count of completed reviews, recent activity in the review
        /// statuses, and a to-do list of every organization in those statuses. The renewal and
        /// expiry counters are always set to zero here. None of these queries filters on IsDeleted,
        /// so soft-deleted organizations are included.
        /// </summary>
        public async Task<RoleResultDTO> GetCount()
        {
            // Counts organizations whose status is none of the three risk-review values, so this
            // figure plus the in-review organizations plus completed covers every row.
            var newsubContractor = await _context.Organization.CountAsync(a => a.PreQualification_Status != "Under initial Risk review" && a.PreQualification_Status != "Under final Risk review" && a.PreQualification_Status != "Risk review Completed");
            var completed = await _context.Organization.CountAsync(a => a.PreQualification_Status == "Risk review Completed");
            RoleResultDTO result = new RoleResultDTO();
            result.newsubContractor = newsubContractor;
            result.completed = completed;
            result.prequalificationRenewal = 0;
            result.expiringThirtydays = 0;
            result.expiringNotstarted = 0;

            // DateTime.Now.AddDays(-30) is evaluated when the query runs. A row last updated 29
            // days ago is listed and one updated 31 days ago is not. Only CompanyName, status and
            // UpdatedDate are projected, so the database returns just those columns.
            List<OrgInfo> lstOrg = await _context.Organization.Where(a => (a.PreQualification_Status == "Under initial Risk review" || a.PreQualification_Status == "Under final Risk review" || a.PreQualification_Status == "Risk review Completed") && a.UpdatedDate >= DateTime.Now.AddDays(-30)).Select(a =>
            new OrgInfo
            {
                CompanyName = a.CompanyName,
                Status = a.PreQualification_Status,
                date = a.UpdatedDate
            }).ToListAsync();

            // Each to-do item's task text is the status followed by the company name. Its status
            // is Completed only for Risk review Completed and InProgress otherwise. Its due date
            // is 20 days after the last update, so a row updated on the 1st of a month is due on
            // the 21st.
            List<OrgDetail> listTodo = await _context.Organization.Where(a => a.PreQualification_Status == "Under initial Risk review" || a.PreQualification_Status == "Under final Risk review" || a.PreQualification_Status == "Risk review Completed").Select(a =>
                new OrgDetail
                {
                    task = a.PreQualification_Status + " " + a.CompanyName,
                    status = a.PreQualification_Status == "Risk review Completed" ? "Completed" : "InProgress",
                    date = a.UpdatedDate,
                    duedate = a.UpdatedDate.AddDays(20)
                }).ToListAsync();

            result.lstOrg = lstOrg;
            result.OrgDetail = listTodo;

            return result;

        }


        /// <summary>
        /// Produces per-status counts for the dashboard plus two lists of at most six action items
        /// each. A grouped database query counts the statuses that occur in the data. Each
        /// remaining status from the fixed list is then added once, with a zero count, except the
        /// renewal and expired statuses, which are computed from Summary expiry dates. An All
        /// Subcontractor total closes the list.
        /// </summary>
        public async Task<DashboardResultDTO> GetDashboardCount()
        {
            // The fixed list of dashboard statuses. The trailing comma makes Split return a final
            // empty entry. That entry survives the removal loop below, gets a zero row, and is
            // dropped by the Status != "" filter when Statuses is assigned.
            string[] Allstatus = ("To complete prequalification,Prequal form submitted and under quality check,Additional Info Needed from Subcontractor,Under Risk Review I,Under Risk Review II,Reviewed & Prequalified,Upcoming Prequalification Renewal,Expired,Interim Review,").Split(",".ToCharArray());
            string[] todoStatuses = ("Under Risk Review I,Under Risk Review II,Prequal form submitted and under quality check,Interim Review").Split(",".ToCharArray());

            DashboardResultDTO dr = new DashboardResultDTO();

            // Only non-deleted organizations feed the grouped status counts and the All
            // Subcontractor total.
            var subContractorList = _context.Organization.Where(s => s.IsDeleted == false);
            // Groups by the trimmed status, so values that differ only by surrounding spaces are
            // counted together. The grouping runs in the database and returns one StatusCountDTO
            // per distinct status. A status spelled differently from the fixed list becomes its
            // own entry.
            var StatusList = await subContractorList
                .GroupBy(s => s.PreQualification_Status.Trim())
                .Select(r =>

                    new StatusCountDTO()
                    {
                    Status = r.Key,
                    SCount = r.Count()
                    }).ToListAsync();
            int allSubcontractorCount = 0;
            // Each status that already has a count is removed from Allstatus so that it is not
            // added again below. The same loop sums all group counts into the All Subcontractor
            // total; groups of 4 and 6 give a total of 10.
            foreach (var Status in StatusList)
            {
                Allstatus = Allstatus.Where(s => s != Status.Status).ToArray();
                allSubcontractorCount = allSubcontractorCount + Status.SCount;
            }

            // Joins prequalified organizations to their non-deleted Summary rows. The first ToList
            // runs the join in the database; the date comparison and labelling then happen in
            // memory. A summary whose expiry date has already passed is labelled Expired; any
            // other is labelled Upcoming Prequalification Renewal.
            var PrequalRenewalsStatuses = _context.Organization.Where(s => s.PreQualification_Status == "Reviewed & Prequalified")
            .Join(_context.Summary.Where(s => s.IsDeleted == false), o => o.Id, i => i.CompanyId, (o, i) => i).ToList()
            .Select(s => new { status = s.PrequalificationExpiryDate < DateTime.Now ? "Expired" : "Upcoming Prequalification Renewal", ExpiryDate = s.PrequalificationExpiryDate }).ToList();
            // Only statuses with no grouped rows reach this loop, so a status with real rows keeps
            // the count from the database and is never recomputed from Summary data.
            foreach (var s in Allstatus)
            {
                if (s == "Upcoming Prequalification Renewal" || s == "Expired")
                {
                    var Statuslst = PrequalRenewalsStatuses.Where(c => c.status == s);
                    // Expired counts every past-due summary. The renewal count keeps only
                    // summaries that expire within the next month: with expiry dates 10 days and
                    // 45 days ahead, the renewal count is 1.
                    var count = s == "Expired" ? Statuslst.Count() : Statuslst.Where(d => d.ExpiryDate < DateTime.Now.AddMonths(1)).Count();
                    StatusList.Add(new StatusCountDTO() { Status = s, SCount = count });


                }
                else
                {
                    StatusList.Add(new StatusCountDTO() { Status = s, SCount = 0 });
                }

            }

            // The All Subcontractor figure is the sum of the grouped counts only, so the
            // Summary-based renewal and expired figures added above are not part of it.
            StatusList.Add(new StatusCountDTO() { Status = "All Subcontractor", SCount = allSubcontractorCount });
            // The empty-status filter also removes a grouped status whose trimmed value is empty,
            // so organizations with a blank status are counted only in All Subcontractor.
            dr.Statuses = StatusList.Where(a => a.Status != "").ToList();






            // Sorts by UpdatedDate descending before Take(6), so the six most recently updated
            // matching organizations are kept. RecievedDate is filled from the incorporation date
            // for these items. The interim list below fills it from the interim start date
            // instead.
            dr.Todos = _context.Organization.OrderByDescending(s => s.UpdatedDate).Where(a => todoStatuses.Any(b => b == a.PreQualification_Status))
                .Select(o =>

                   new ActionItemDTO()
                   {
                       CompanyId = o.Id,
                       CompanyName = o.CompanyName,
                       VendorId = o.VendorID,
                       TaxID = o.TaxID,
                       PreQualStatus = o.PreQualification_Status,
                       RecievedDate = o.Date_Of_Incorporation,
                       ModifiedDate = o.UpdatedDate,

                   }).Take(6).ToList();

            // interimdata stays an unexecuted query. It is used as the id filter just below and
            // again in the per-item lookup, and each use sends its own query to the database.
            var interimdata = _context.InterimReview.Where(s=>s.IsDeleted==false).Select(a => new { a.CompanyId, a.InterimStartDate });
            var ids = interimdata.Select(a => a.CompanyId);
            // Lists up to six organizations that have at least one non-deleted interim review,
            // most recently updated first. A company with several interim reviews still appears
            // once, because the filter is a Contains on its id.
            dr.InterimItems = _context.Organization.OrderByDescending(s => s.UpdatedDate).Where(a => ids.Contains(a.Id))
               .Select(o =>

                   new ActionItemDTO()
                   {
                       CompanyId = o.Id,
                       CompanyName = o.CompanyName,
                       VendorId = o.VendorID,
                       TaxID = o.TaxID,
                       PreQualStatus = o.PreQualification_Status,
                       ModifiedDate = o.UpdatedDate,
                   }).Take(6).ToList();
            // Sets each listed item's received date to an interim review start date with one
            // database query per item. FirstOrDefault applies no ordering here, so a company with
            // several reviews gets whichever start date the database returns first. The date is
            // null when no review matches.
            dr.InterimItems.ForEach(item =>
            {
                item.RecievedDate = interimdata.FirstOrDefault(b => b.CompanyId == item.CompanyId)?.InterimStartDate;
            });
            return dr;
        }

        /// <summary>
        /// Loads every section of one company's application and grades each section as Completed or
        /// Inprogress. Standing names the first section that has no row at all. The result is a
        /// single-element list holding a new Organization with the header fields and the grades.
        /// The organization row is looked up by id among non-deleted rows, and its fields are read
        /// directly afterwards.
        /// </summary>
        public IList<Organization> GetScreenStatus(int id)
        {


            // Sections that have one row per company use FirstOrDefault and may be null; list
            // sections use ToList and may be empty. The filtered Include loads only non-deleted
            // files, so every file check below sees only live uploads.
            var Organization = _context.Organization.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.Id == id && !a.IsDeleted);
            var Safety = _context.Safety.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            List<Experience> Experience = _context.Experience.Where(a => a.CompanyId == id && !a.IsDeleted).ToList();
            var Financial = _context.Financial.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            List<Reference> Reference = _context.Reference.Where(a => a.CompanyId == id && !a.IsDeleted).ToList();
            List<Personnel> Personnel = _context.Personnel.Include(x => x.Files.Where(z => !z.IsDeleted)).Where(a => a.CompanyId == id && !a.IsDeleted).ToList();
            var Surity = _context.Surety.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            var Signature = _context.Signature.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            List<Risk> Risk = _context.Risk.Where(a => a.Id == id && !a.IsDeleted).ToList();
           

            // Copies the header fields into a fresh Organization instead of returning the loaded
            // entity, so the grade strings set below exist only on this copy.
            var result = new Organization()
            {
                Id = Organization.Id,
                VendorID = Organization.VendorID,
                TaxID = Organization.TaxID,
                CompanyName = Organization.CompanyName,
                Org_Type = Organization.Org_Type,
                Org_Other_Details = Organization.Org_Other_Details,
                Date_Of_Incorporation = Organization.Date_Of_Incorporation,
                State_Of_Incorporation = Organization.State_Of_Incorporation,

                Contact_Name = Organization.Contact_Name,
                Contact_Email = Organization.Contact_Email,
                Contact_Mobile = Organization.Contact_Mobile,
                Contact_Mobile_Ext = Organization.Contact_Mobile_Ext,
                Is_Certified_Diverse = Organization.Is_Certified_Diverse,
                Is_Parent_Company = Organization.Is_Parent_Company,
                Parent_Company_Name = Organization.Parent_Company_Name,

                Parent_Company_Address1 = Organization.Parent_Company_Address1,
                Parent_Company_Address2 = Organization.Parent_Company_Address2,
                Parent_Company_City = Organization.Parent_Company_City,
                Parent_Company_State = Organization.Parent_Company_State,
                Parent_Company_Zipcode = Organization.Parent_Company_Zipcode,
                Parent_Company_Country = Organization.Parent_Company_Country,
                Parent_Company_FEIN = Organization.Parent_Company_FEIN,
                Geographic_Area = Organization.Geographic_Area,
                Percentage_Of_Annual_Revenue = Organization.Percentage_Of_Annual_Revenue,
                Executive_Officer_Name = Organization.Executive_Officer_Name,
                Executive_Officer_Title = Organization.Executive_Officer_Title,
                Executive_Officer_Email = Organization.Executive_Officer_Email,
                Executive_Officer_Name2 = Organization.Executive_Officer_Name2,
                Executive_Officer_Title2 = Organization.Executive_Officer_Title2,
                Executive_Officer_Email2 = Organization.Executive_Officer_Email2,

                Is_Bank_Ruptcy = Organization.Is_Bank_Ruptcy,
                Bank_Ruptcy_Info = Organization.Bank_Ruptcy_Info,
                Is_Limit_Licenses = Organization.Is_Limit_Licenses,
                Limit_Licenses_Info = Organization.Limit_Licenses_Info,
                Is_Suspended_Licenses = Organization.Is_Suspended_Licenses,
                Suspended_Licenses_Info = Organization.Suspended_Licenses_Info,
                PreQualification_Status = Organization.PreQualification_Status,
                Approved_Date = Organization.Approved_Date,
                Reject_Reason = Organization.Reject_Reason,
                CreatedDate = Organization.CreatedDate,
                UpdatedDate = Organization.UpdatedDate,
                Annual_Construction_2_Years = Organization.Annual_Construction_2_Years,
                Annual_Construction_3_Years = Organization.Annual_Construction_3_Years,
                Annual_Construction_Last_Year = Organization.Annual_Construction_Last_Year,

            };

            // Standing tests presence, not completeness. It walks Safety, References, Financial,
            // Personnel, Experience, Surety and Signature in that order and names the first
            // section with no row. A company with safety and reference rows but no financial row
            // gets Financial Info. When every section has a row, the value is Safety Program.
            result.Standing = Safety == null ? "Safety Program" : 
                    !Reference.Any() ? "References" : Financial == null ? "Financial Info" : !Personnel.Any() ? "Personnel & Management Approach" : !Experience.Any() ? "Relevant Experience"
                        : Surity == null ? "Surety Information" : Signature == null ? "Signature" : "Safety Program" ;

            // The organization section is Completed only when every listed text field is non-empty
            // and an incorporation date is set. One empty field, such as Contact_Mobile, is enough
            // to make it Inprogress.
            result.OrganizationStatus = (!string.IsNullOrEmpty(Organization.CompanyName)
                                        && !string.IsNullOrEmpty(Organization.Org_Type)
                                        && !string.IsNullOrEmpty(Organization.Contact_Name)
                                        && !string.IsNullOrEmpty(Organization.Contact_Email)
                                        && !string.IsNullOrEmpty(Organization.Contact_Mobile)
                                        && !string.IsNullOrEmpty(Organization.Is_Parent_Company) && !string.IsNullOrEmpty(Organization.Fenvovan_Region)
                                        && !string.IsNullOrEmpty(Organization.Percentage_Of_Annual_Revenue)
                                        && !string.IsNullOrEmpty(Organization.Executive_Officer_Name)
                                        && !string.IsNullOrEmpty(Organization.Executive_Officer_Title)
                                        && !string.IsNullOrEmpty(Organization.Executive_Officer_Email)
                                        && !string.IsNullOrEmpty(Organization.Is_Bank_Ruptcy)
                                        && !string.IsNullOrEmpty(Organization.Is_Limit_Licenses)
                                        && !string.IsNullOrEmpty(Organization.Is_Suspended_Licenses)
                                        && Organization.Date_Of_Incorporation != null
                                        )
                                        ? "Completed" : "Inprogress";
            
            // A yes answer to the bankruptcy question or either license question also requires its
            // detail text. Each check can only lower Completed to Inprogress. The answers are
            // compared to lowercase yes exactly, so a stored YES skips its detail check.
            if (result.OrganizationStatus == "Completed")
            {
                if (Organization.Is_Bank_Ruptcy == "yes")
                {
                    if (string.IsNullOrEmpty(Organization.Bank_Ruptcy_Info))
                    {
                        result.OrganizationStatus = "Inprogress";
                    }
                }

                if (Organization.Is_Limit_Licenses == "yes")
                {
                    if (string.IsNullOrEmpty(Organization.Limit_Licenses_Info))
                    {
                        result.OrganizationStatus = "Inprogress";
                    }
                }


                if (Organization.Is_Suspended_Licenses == "yes")
                {
                    if (string.IsNullOrEmpty(Organization.Suspended_Licenses_Info))
                    {
                        result.OrganizationStatus = "Inprogress";
                    }

                }
            }
            // Safety is Inprogress when there is no safety row or no supplier answer. For a
            // supplier answer of NO (compared case-insensitively), all of these must be filled:
            // the OSHA, program, officer and drug answers, the six TRIR and EMR upload fields, and
            // the employee count. Any other supplier answer, including YES, gives Completed
            // without further checks.
            result.Safety = Safety == null || string.IsNullOrEmpty(Safety.Is_Supplier) ? "Inprogress"
                             : Safety.Is_Supplier.ToUpper() == "NO" ? (
                                                                             string.IsNullOrEmpty(Safety.Is_OSHA)
                                                                             || string.IsNullOrEmpty(Safety.Is_Safety_Program)
                                                                             || string.IsNullOrEmpty(Safety.Is_Safety_Officer)
                                                                             || string.IsNullOrEmpty(Safety.Is_Drug_Testing_Policy)
                                                                             || string.IsNullOrEmpty(Safety.TRIR_LastYear_Upload)
                                                                             || string.IsNullOrEmpty(Safety.TRIR_ThreeYears_Upload)
                                                                             || string.IsNullOrEmpty(Safety.TRIR_TwoYears_Upload)

                                                                             || string.IsNullOrEmpty(Safety.EMR_LastYear_Upload)
                                                                             || string.IsNullOrEmpty(Safety.EMR_ThreeYears_Upload)
                                                                             || string.IsNullOrEmpty(Safety.EMR_TwoYears_Upload)
                                                                             || string.IsNullOrEmpty(Safety.Number_Of_Employees)
                                                                             ) ? "Inprogress" : "Completed"
                                                            : Safety.Is_Supplier.ToUpper() == "YES" ? "Completed" : "Completed";
            // Follow-up safety checks apply only to suppliers answering NO whose fields already
            // passed. Each failing condition sets Inprogress and none sets it back, so the order
            // of these checks does not affect the result.
            if (result.Safety == "Completed" && Safety.Is_Supplier.ToUpper() == "NO")
            {
                // A yes safety-officer answer requires the officer's email, name and phone; any
                // one of them empty gives Inprogress.
                if (Safety.Is_Safety_Officer == "yes" && ((string.IsNullOrEmpty(Safety.Safety_Officer_Email) || string.IsNullOrEmpty(Safety.Safety_Officer_Name)) || string.IsNullOrEmpty(Safety.Safety_Officer_Phone)))
                {
                    result.Safety = "Inprogress";

                }

                // A yes answer for the safety program requires at least one non-deleted file of
                // type Safety_Program_Upload. Other file types do not satisfy it.
                if (Safety.Is_Safety_Program == "yes" && !Safety.Files.Any(x => x.File_Type == "Safety_Program_Upload"))
                {

                    result.Safety = "Inprogress";
                }

                // Likewise, a yes drug-testing answer requires a Drug_Testing_Upload file.
                if (Safety.Is_Drug_Testing_Policy == "yes" && !Safety.Files.Any(x => x.File_Type == "Drug_Testing_Upload"))
                {
                    result.Safety = "Inprogress";
                }
               
                // When isnumber_Of_Employees is false, an OSHA_LastYear_Upload file is required as
                // well.
                if (!Safety.isnumber_Of_Employees && !Safety.Files.Any(x => x.File_Type == "OSHA_LastYear_Upload"))
                {
                    result.Safety = "Inprogress";
                }

                // Every supplier answering NO must have an EMR_Verification_Upload file, whatever
                // the other answers are.
                if (!Safety.Files.Any(x => x.File_Type == "EMR_Verification_Upload"))
                {
                    result.Safety = "Inprogress";
                }

                if (string.IsNullOrEmpty(Safety.TRIR_LastYear_Upload) || string.IsNullOrEmpty(Safety.TRIR_TwoYears_Upload)
                           || string.IsNullOrEmpty(Safety.TRIR_ThreeYears_Upload))
                {
                    result.Safety = "Inprogress";
                }

                if (string.IsNullOrEmpty(Safety.EMR_LastYear_Upload) || string.IsNullOrEmpty(Safety.EMR_TwoYears_Upload)
                    || string.IsNullOrEmpty(Safety.EMR_ThreeYears_Upload))
                {
                    result.Safety = "Inprogress";
                }

                // A yes OSHA answer requires the additional OSHA info text.
                if (Safety.Is_OSHA == "yes" && string.IsNullOrEmpty(Safety.OSHA_AddInfo))
                {
                    result.Safety = "Inprogress";
                }
            }
            // References first count as Completed when at least one row exists and every row whose
            // CompletedProject is not no has name, detail, city, state and contact filled. Rows
            // marked no are exempt. The count rules below replace this value whenever a row is in
            // two-reference or one-reference mode.
            result.Reference = Reference.Any() && Reference.Where(s => s.CompletedProject != "no").All(reference => !string.IsNullOrEmpty(reference.ProjectName)
                                                                     && !string.IsNullOrEmpty(reference.ProjectDetail)
                                                                     && !string.IsNullOrEmpty(reference.ProjectCity)
                                                                     && !string.IsNullOrEmpty(reference.ProjectState)
                                                                     && !string.IsNullOrEmpty(reference.ProjectFenvovanContact)
                                                                     ) ? "Completed" : "Inprogress";

            // When any row is in neither one-reference nor no-reference mode, exactly two rows
            // must have reference, email and contact type filled. One such row gives Inprogress,
            // and so do three, because the count must equal 2.
            if (Reference.Any(r => !r.IsOneReference && !r.IsNoReference))
            {
                if (Reference.Where(r => !string.IsNullOrEmpty(r.ProjectReference)
                                      && !string.IsNullOrEmpty(r.ProjectEmail)
                                      && !string.IsNullOrEmpty(r.ProjectContactType)
                    ).Count() == 2)
                {
                    result.Reference = "Completed";
                }
                else
                {
                    result.Reference = "Inprogress";
                }
            }
            else if (Reference.Any(r => r.IsOneReference && !r.IsNoReference))
            {
                // In one-reference mode exactly one row must have those three fields filled. When
                // every row is in no-reference mode, neither branch runs and the project-detail
                // result above stands.
                if (Reference.Where(r => !string.IsNullOrEmpty(r.ProjectReference)
                                     && !string.IsNullOrEmpty(r.ProjectEmail)
                                     && !string.IsNullOrEmpty(r.ProjectContactType)
                  ).Count() == 1)
                {
                    result.Reference = "Completed";
                }
                else
                {
                    result.Reference = "Inprogress";
                }
            }
            // Finance is recomputed from flag at the end of the block, so a missing financial row
            // leaves it Inprogress.
            result.Finance = "Inprogress";
            var flag = false;
            if (Financial != null)
            {
                // With extended credit set to yes, flag is true when at least one of credit value,
                // used credit, bank email, bank contact or bank name is filled. A row with only a
                // bank name filled passes this step. Any other credit answer, including empty,
                // passes it automatically.
                if (Financial.IS_Extended_Credit == "yes")
                {
                    flag = !(string.IsNullOrEmpty(Financial.Appr_CreditValue)
                             && string.IsNullOrEmpty(Financial.Appr_CreditValue_Used)
                             && string.IsNullOrEmpty(Financial.Bank_Contact_email)
                             && string.IsNullOrEmpty(Financial.Bank_Contact_Personnnel)
                             && string.IsNullOrEmpty(Financial.Bank_Name)) || !string.IsNullOrEmpty(Financial.Bank_Contact_Personnnel);
                }
                else
                {
                    flag = true;
                }
                // Whatever the credit answer, a WIP_Upload file is required next; without one,
                // flag becomes false and the CPA step cannot make it true again.
                if (flag && Financial.Files.Any(x => x.File_Type == "WIP_Upload"))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }

                // A yes CPA answer needs a file of either CPA type. A no answer needs exactly two
                // files across the internal balance and profit types combined, so two balance
                // uploads and no profit upload also count as two. Any other CPA answer, including
                // empty, leaves flag false.
                if (flag && Financial.Is_Independent_CPA == "yes" && Financial.Files.Any(x => x.File_Type == "cpa_auditReviewed" || x.File_Type == "CPA_Upload"))

                {
                    flag = true;
                }
                else if (flag && Financial.Is_Independent_CPA == "no" && (Financial.Files.Count(x => x.File_Type == "Internal_Balance_Upload" || x.File_Type == "Internal_Profit_Upload") == 2))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }

            }
            result.Finance = flag ? "Completed" : "Inprogress";
            // Personnel is Completed when at least one row has all of these: the proposed name; a
            // QCP answer of no, or yes with a file; own-employee and temp-labor answers; each
            // indictment, state-violation and federal answer as no, or yes with its detail text;
            // and work types. Only one qualifying row is needed.
            result.personnel = Personnel.Any() && Personnel.Any(a => !string.IsNullOrEmpty(a.Proposed_OP_Name)
                                               && ((a.Is_QCP == "no") ||
                                                   (a.Is_QCP == "yes") && a.Files.Any())
                                               && !string.IsNullOrEmpty(a.Is_OwnEmployee)
                                               && !string.IsNullOrEmpty(a.Is_TempLabor)

                                               && ((a.Is_Criminal_Indictment == "no") ||
                                                   (a.Is_Criminal_Indictment == "yes") &&
                                                   !string.IsNullOrEmpty(a.Criminal_Indictment_Info))
                                               && ((a.Is_Violation_Of_State == "no") ||
                                                   (a.Is_Violation_Of_State == "yes") &&
                                                   !string.IsNullOrEmpty(a.Violation_Of_State_Info))
                                               && ((a.Is_Federal == "no") ||
                                                   (a.Is_Federal == "yes") &&
                                                   !string.IsNullOrEmpty(a.Federal_Info))
                                               && !string.IsNullOrEmpty(a.Work_Types))
                                          ? "Completed"
                                          : "Inprogress";

            // The follow-up checks read only Personnel[0], the first loaded row. That row exists
            // whenever the grade is Completed, because the Any above required at least one row.
            // These checks can only lower the grade, except the QCP line, which sets it from the
            // file count.
            if (result.personnel == "Completed")
            {
                if (Personnel[0].Is_QCP == "yes")
                {
                    result.personnel = Personnel[0].Files.Count > 0 ? "Completed" : "Inprogress";
                }

                if (Personnel[0].Is_Criminal_Indictment == "yes")
                {
                    if (string.IsNullOrEmpty(Personnel[0].Criminal_Indictment_Info))
                    {
                        result.personnel = "Inprogress";
                    }

                }

                if (Personnel[0].Is_Federal == "yes")
                {
                    if (string.IsNullOrEmpty(Personnel[0].Federal_Info))
                    {
                        result.personnel = "Inprogress";
                    }

                }

                if (Personnel[0].Is_Violation_Of_State == "yes")
                {
                    if (string.IsNullOrEmpty(Personnel[0].Violation_Of_State_Info))
                    {
                        result.personnel = "Inprogress";
                    }

                }
            }

            // Experience requires at least one row and no row missing contract price, project
            // name, type or completion date. An unset CompletionDate equals default(DateTime) and
            // counts as missing.
            result.Experience = Experience.Any() && !Experience.Any(a => string.IsNullOrEmpty(a.ContractPrice))
                                                 && !Experience.Any(a => string.IsNullOrEmpty(a.ProjectName))
                                                 && !Experience.Any(a => string.IsNullOrEmpty(a.Type))
                                                 && !Experience.Any(a => a.CompletionDate == default(DateTime))
                                          ? "Completed"
                                          : "Inprogress";

            // flag is reset and reused for the surety grade. Both the bond answer and the
            // risk-manager answer must be present. no/no passes outright. A risk manager needs
            // name and email. A bond needs company, agent name, email and phone, the three bonding
            // amounts and at least one file. Answer spellings other than lowercase yes or no leave
            // flag false.
            flag = false;
            if (Surity != null && !string.IsNullOrEmpty(Surity.Is_Surety_Bond) && !string.IsNullOrEmpty(Surity.Is_Risk_Manager))
            {
                if (Surity.Is_Surety_Bond == "no" && Surity.Is_Risk_Manager == "no")
                {
                    flag = true;
                }
                else if (Surity.Is_Surety_Bond == "no" && Surity.Is_Risk_Manager == "yes")
                {
                    if (!string.IsNullOrEmpty(Surity.Risk_Manager_Name) && !string.IsNullOrEmpty(Surity.Risk_Manager_Email))
                    {
                        flag = true;
                    }
                }

                else if (Surity.Is_Surety_Bond == "yes" && Surity.Is_Risk_Manager == "no")
                {
                    if (!string.IsNullOrEmpty(Surity.Surety_Company_Name) && !string.IsNullOrEmpty(Surity.Surety_Agent_Name)
                     && !string.IsNullOrEmpty(Surity.Surety_Agent_Email) && !string.IsNullOrEmpty(Surity.Surety_Agent_Phone)
                     && !string.IsNullOrEmpty(Surity.Bonding_Limit) && !string.IsNullOrEmpty(Surity.Available_Bonding)
                     && !string.IsNullOrEmpty(Surity.Aggregate_Bonding)
                     && Surity.Files?.Count > 0)
                    {
                        flag = true;
                    }

                }
                else if (Surity.Is_Risk_Manager == "yes" && Surity.Is_Surety_Bond == "yes")
                {
                    // With both answers yes, the bond details are tested only after the
                    // risk-manager name and email have set flag.
                    if (!string.IsNullOrEmpty(Surity.Risk_Manager_Name) && !string.IsNullOrEmpty(Surity.Risk_Manager_Email))
                    {
                        flag = true;

                    }
                    if (flag && !string.IsNullOrEmpty(Surity.Surety_Company_Name) && !string.IsNullOrEmpty(Surity.Surety_Agent_Name)
                          && !string.IsNullOrEmpty(Surity.Surety_Agent_Email) && !string.IsNullOrEmpty(Surity.Surety_Agent_Phone)
                          && !string.IsNullOrEmpty(Surity.Bonding_Limit) && !string.IsNullOrEmpty(Surity.Available_Bonding)
                          && !string.IsNullOrEmpty(Surity.Aggregate_Bonding) && Surity.Files?.Count > 0)
                    {
                        flag = true;
                    }

                }

            }
            result.Surity = flag ? "Completed" : "Inprogress";

            flag = false;
            result.Other = flag ? "Completed" : "Inprogress";
            // A signature row whose file count is not zero gives Completed; no signature row gives
            // Inprogress.
            result.Signature = Signature != null ? Signature?.Files?.Count != 0 ? "Completed" : "Inprogress" : "Inprogress";

            // Wrapped in a one-element list to match the IList<Organization> return type.
            var results = new List<Organization>();
            results.Add(result);
            return results;
        }

        /// <summary>
        /// Grades the same sections as GetScreenStatus with a few different rules. Standing becomes
        /// "true" or "false" depending on whether seven section grades are all Completed. It also
        /// loads an Other row and copies IsApprovedOnce plus the region and dollar fields. As in
        /// GetScreenStatus, the organization row is looked up among non-deleted rows and read
        /// directly.
        /// </summary>
        public IEnumerable<Organization> GetStatus(int id)
        {

            var Organization = _context.Organization.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.Id == id && !a.IsDeleted);
            var Safety = _context.Safety.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            // Experience stays an unexecuted query here, so each Any in the experience grade
            // further down runs its own database query.
            var Experience = _context.Experience.Where(a => a.CompanyId == id && !a.IsDeleted);
            var Financial = _context.Financial.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            var Reference = _context.Reference.Where(a => a.CompanyId == id && !a.IsDeleted).ToList();
            var Personnel = _context.Personnel.Include(x => x.Files.Where(z => !z.IsDeleted)).Where(a => a.CompanyId == id && !a.IsDeleted).ToList();
            var Surity = _context.Surety.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            var Other = _context.Other.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            var Signature = _context.Signature.Include(x => x.Files.Where(z => !z.IsDeleted)).FirstOrDefault(a => a.CompanyId == id && !a.IsDeleted);
            var Risk = _context.Risk.Where(a => a.Id == id && !a.IsDeleted);


            // Besides the fields GetScreenStatus copies, this copy carries IsApprovedOnce and the
            // region and dollar fields, so callers of this method can read them from the result.
            var result = new Organization()
            {
                Id = Organization.Id,
                VendorID = Organization.VendorID,
                TaxID = Organization.TaxID,
                CompanyName = Organization.CompanyName,
                Org_Type = Organization.Org_Type,
                Org_Other_Details = Organization.Org_Other_Details,
                Date_Of_Incorporation = Organization.Date_Of_Incorporation,
                State_Of_Incorporation = Organization.State_Of_Incorporation,

                Contact_Name = Organization.Contact_Name,
                Contact_Email = Organization.Contact_Email,
                Contact_Mobile = Organization.Contact_Mobile,
                Contact_Mobile_Ext = Organization.Contact_Mobile_Ext,
                Is_Certified_Diverse = Organization.Is_Certified_Diverse,
                Is_Parent_Company = Organization.Is_Parent_Company,
                Parent_Company_Name = Organization.Parent_Company_Name,

                Parent_Company_Address1 = Organization.Parent_Company_Address1,
                Parent_Company_Address2 = Organization.Parent_Company_Address2,
                Parent_Company_City = Organization.Parent_Company_City,
                Parent_Company_State = Organization.Parent_Company_State,
                Parent_Company_Zipcode = Organization.Parent_Company_Zipcode,
                Parent_Company_Country = Organization.Parent_Company_Country,
                Parent_Company_FEIN = Organization.Parent_Company_FEIN,
                Geographic_Area = Organization.Geographic_Area,
                Percentage_Of_Annual_Revenue = Organization.Percentage_Of_Annual_Revenue,
                Executive_Officer_Name = Organization.Executive_Officer_Name,
                Executive_Officer_Title = Organization.Executive_Officer_Title,
                Executive_Officer_Email = Organization.Executive_Officer_Email,
                Executive_Officer_Name2 = Organization.Executive_Officer_Name2,
                Executive_Officer_Title2 = Organization.Executive_Officer_Title2,
                Executive_Officer_Email2 = Organization.Executive_Officer_Email2,

                Is_Bank_Ruptcy = Organization.Is_Bank_Ruptcy,
                Bank_Ruptcy_Info = Organization.Bank_Ruptcy_Info,
                Is_Limit_Licenses = Organization.Is_Limit_Licenses,
                Limit_Licenses_Info = Organization.Limit_Licenses_Info,
                Is_Suspended_Licenses = Organization.Is_Suspended_Licenses,
                Suspended_Licenses_Info = Organization.Suspended_Licenses_Info,
                PreQualification_Status = Organization.PreQualification_Status,
                Approved_Date = Organization.Approved_Date,
                IsApprovedOnce = Organization.IsApprovedOnce,
                Reject_Reason = Organization.Reject_Reason,
                CreatedDate = Organization.CreatedDate,
                UpdatedDate = Organization.UpdatedDate,
                Annual_Construction_2_Years = Organization.Annual_Construction_2_Years,
                Annual_Construction_3_Years = Organization.Annual_Construction_3_Years,
                Annual_Construction_Last_Year = Organization.Annual_Construction_Last_Year,
                Fenvovan_Region = Organization.Fenvovan_Region,
                Fenvovan_Dollar = Organization.Fenvovan_Dollar,
            };

            // Same required-field test as GetScreenStatus, except that no incorporation date is
            // required. A record with every text field filled but no incorporation date is
            // Completed here and Inprogress there.
            result.OrganizationStatus = (!string.IsNullOrEmpty(Organization.CompanyName)
                                        && !string.IsNullOrEmpty(Organization.Org_Type)
                                        && !string.IsNullOrEmpty(Organization.Contact_Name)
                                        && !string.IsNullOrEmpty(Organization.Contact_Email)
                                        && !string.IsNullOrEmpty(Organization.Contact_Mobile)
                                        && !string.IsNullOrEmpty(Organization.Is_Parent_Company) && !string.IsNullOrEmpty(Organization.Fenvovan_Region)
                                        && !string.IsNullOrEmpty(Organization.Percentage_Of_Annual_Revenue)
                                        && !string.IsNullOrEmpty(Organization.Executive_Officer_Name)
                                        && !string.IsNullOrEmpty(Organization.Executive_Officer_Title)
                                        && !string.IsNullOrEmpty(Organization.Executive_Officer_Email)
                                        && !string.IsNullOrEmpty(Organization.Is_Bank_Ruptcy)
                                        && !string.IsNullOrEmpty(Organization.Is_Limit_Licenses)
                                        && !string.IsNullOrEmpty(Organization.Is_Suspended_Licenses)
                                        )
                                        ? "Completed" : "Inprogress";
            // Each yes answer that lacks its detail text lowers the organization grade, exactly as
            // in GetScreenStatus.
            if (result.OrganizationStatus == "Completed")
            {
                if (Organization.Is_Bank_Ruptcy == "yes")
                {
                    if (string.IsNullOrEmpty(Organization.Bank_Ruptcy_Info))
                    {
                        result.OrganizationStatus = "Inprogress";
                    }
                }

                if (Organization.Is_Limit_Licenses == "yes")
                {
                    if (string.IsNullOrEmpty(Organization.Limit_Licenses_Info))
                    {
                        result.OrganizationStatus = "Inprogress";
                    }
                }


                if (Organization.Is_Suspended_Licenses == "yes")
                {
                    if (string.IsNullOrEmpty(Organization.Suspended_Licenses_Info))
                    {
                        result.OrganizationStatus = "Inprogress";
                    }

                }

            }

            // The first safety test is identical to GetScreenStatus: NO suppliers need every
            // listed field, and any other supplier answer is Completed.
            result.Safety = Safety == null || string.IsNullOrEmpty(Safety.Is_Supplier) ? "Inprogress"
                           : Safety.Is_Supplier.ToUpper() == "NO" ? (
                                                                           string.IsNullOrEmpty(Safety.Is_OSHA)
                                                                           || string.IsNullOrEmpty(Safety.Is_Safety_Program)
                                                                           || string.IsNullOrEmpty(Safety.Is_Safety_Officer)
                                                                           || string.IsNullOrEmpty(Safety.Is_Drug_Testing_Policy)
                                                                           || string.IsNullOrEmpty(Safety.TRIR_LastYear_Upload)
                                                                           || string.IsNullOrEmpty(Safety.TRIR_ThreeYears_Upload)
                                                                           || string.IsNullOrEmpty(Safety.TRIR_TwoYears_Upload)

                                                                           || string.IsNullOrEmpty(Safety.EMR_LastYear_Upload)
                                                                           || string.IsNullOrEmpty(Safety.EMR_ThreeYears_Upload)
                                                                           || string.IsNullOrEmpty(Safety.EMR_TwoYears_Upload)

                                                                           || string.IsNullOrEmpty(Safety.Number_Of_Employees)
                                                                           ) ? "Inprogress" : "Completed"
                                                           : Safety.Is_Supplier.ToUpper() == "YES" ? "Completed" : "Completed";

            // Here the follow-up checks run for every supplier answer other than YES after
            // upper-casing, whereas GetScreenStatus runs them only for NO. An answer such as N/A
            // passes the first test as Completed and then still faces the officer, file, TRIR, EMR
            // and OSHA checks.
            if (result.Safety == "Completed" && Safety.Is_Supplier.ToUpper() != "YES")
            {
                if (Safety.Is_Safety_Officer == "yes" && ((string.IsNullOrEmpty(Safety.Safety_Officer_Email) || string.IsNullOrEmpty(Safety.Safety_Officer_Name)) || string.IsNullOrEmpty(Safety.Safety_Officer_Phone)))
                {
                    result.Safety = "Inprogress";

                }

                if (Safety.Is_Safety_Program == "yes" && !Safety.Files.Any(x => x.File_Type == "Safety_Program_Upload"))
                {

                    result.Safety = "Inprogress";
                }

                if (Safety.Is_Drug_Testing_Policy == "yes" && !Safety.Files.Any(x => x.File_Type == "Drug_Testing_Upload"))
                {
                    result.Safety = "Inprogress";
                }
                if (!Safety.isnumber_Of_Employees && !Safety.Files.Any(x => x.File_Type == "OSHA_LastYear_Upload"))
                {
                    result.Safety = "Inprogress";
                }
                if (!Safety.Files.Any(x => x.File_Type == "EMR_Verification_Upload"))
                {
                    result.Safety = "Inprogress";
                }

                if (string.IsNullOrEmpty(Safety.TRIR_LastYear_Upload) || string.IsNullOrEmpty(Safety.TRIR_TwoYears_Upload)
                           || string.IsNullOrEmpty(Safety.TRIR_ThreeYears_Upload))
                {
                    result.Safety = "Inprogress";
                }

                if (string.IsNullOrEmpty(Safety.EMR_LastYear_Upload) || string.IsNullOrEmpty(Safety.EMR_TwoYears_Upload)
                    || string.IsNullOrEmpty(Safety.EMR_ThreeYears_Upload))
                {
                    result.Safety = "Inprogress";
                }

                if (Safety.Is_OSHA == "yes" && string.IsNullOrEmpty(Safety.OSHA_AddInfo))
                {
                    result.Safety = "Inprogress";
                }
            }


            // Reference grading matches GetScreenStatus: the project-detail test first, then the
            // two-reference or one-reference count rules replace it when they apply.
            result.Reference = Reference.Any() && Reference.Where(s => s.CompletedProject != "no").All(reference => !string.IsNullOrEmpty(reference.ProjectName)
                                                                        && !string.IsNullOrEmpty(reference.ProjectDetail)
                                                                        && !string.IsNullOrEmpty(reference.ProjectCity)
                                                                        && !string.IsNullOrEmpty(reference.ProjectState)
                                                                        && !string.IsNullOrEmpty(reference.ProjectFenvovanContact)
                                                                        ) ? "Completed" : "Inprogress";

            if (Reference.Any(r => !r.IsOneReference && !r.IsNoReference))
            {
                if (Reference.Where(r => !string.IsNullOrEmpty(r.ProjectReference)
                                      && !string.IsNullOrEmpty(r.ProjectEmail)
                                      && !string.IsNullOrEmpty(r.ProjectContactType)
                    ).Count() == 2)
                {
                    result.Reference = "Completed";
                }
                else
                {
                    result.Reference = "Inprogress";
                }
            }
            else if (Reference.Any(r => r.IsOneReference && !r.IsNoReference))
            {
                if (Reference.Where(r => !string.IsNullOrEmpty(r.ProjectReference)
                                     && !string.IsNullOrEmpty(r.ProjectEmail)
                                     && !string.IsNullOrEmpty(r.ProjectContactType)
                  ).Count() == 1)
                {
                    result.Reference = "Completed";
                }
                else
                {
                    result.Reference = "Inprogress";
                }
            }
            // Financial grading matches GetScreenStatus: any bank or credit field when extended
            // credit is yes, then a WIP upload, then either a CPA file or exactly two internal
            // statements.
            result.Finance = "Inprogress";
            var flag = false;
            if (Financial != null)
            {
                if (Financial.IS_Extended_Credit == "yes")
                {
                    flag = !(string.IsNullOrEmpty(Financial.Appr_CreditValue)
                             && string.IsNullOrEmpty(Financial.Appr_CreditValue_Used)
                             && string.IsNullOrEmpty(Financial.Bank_Contact_email)
                             && string.IsNullOrEmpty(Financial.Bank_Contact_Personnnel)
                             && string.IsNullOrEmpty(Financial.Bank_Name)) || !string.IsNullOrEmpty(Financial.Bank_Contact_Personnnel);
                }
                else
                {
                    flag = true;
                }
                if (flag && Financial.Files.Any(x => x.File_Type == "WIP_Upload"))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }

                if (flag && Financial.Is_Independent_CPA == "yes" && Financial.Files.Any(x => x.File_Type == "cpa_auditReviewed" || x.File_Type == "CPA_Upload"))

                {
                    flag = true;
                }
                else if (flag && Financial.Is_Independent_CPA == "no" && (Financial.Files.Count(x => x.File_Type == "Internal_Balance_Upload" || x.File_Type == "Internal_Profit_Upload") == 2))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }

            result.Finance = flag ? "Completed" : "Inprogress";

            // Unlike GetScreenStatus, every personnel row must have the proposed name, each yes/no
            // answer and work types non-empty. Detail texts and QCP files are not required per row
            // here, so one row that answers yes without detail still passes this step.
            result.personnel = Personnel.Any() && !Personnel.Any(a => string.IsNullOrEmpty(a.Proposed_OP_Name))
                                              && !Personnel.Any(a => string.IsNullOrEmpty(a.Is_QCP))
                                              && !Personnel.Any(a => string.IsNullOrEmpty(a.Is_OwnEmployee))
                                              && !Personnel.Any(a => string.IsNullOrEmpty(a.Is_TempLabor))

                                              && !Personnel.Any(a => string.IsNullOrEmpty(a.Is_Criminal_Indictment))
                                              && !Personnel.Any(a => string.IsNullOrEmpty(a.Is_Violation_Of_State))
                                              && !Personnel.Any(a => string.IsNullOrEmpty(a.Is_Federal))
                                              && !Personnel.Any(a => string.IsNullOrEmpty(a.Work_Types))
                                             ? "Completed"
                                             : "Inprogress";
            // The detail texts and the QCP file are then checked on the first row only, exactly as
            // in GetScreenStatus.
            if (result.personnel == "Completed")
            {
                if (Personnel[0].Is_QCP == "yes")
                {
                    result.personnel = Personnel[0].Files.Count > 0 ? "Completed" : "Inprogress";
                }

                if (Personnel[0].Is_Criminal_Indictment == "yes")
                {
                    if (string.IsNullOrEmpty(Personnel[0].Criminal_Indictment_Info))
                    {
                        result.personnel = "Inprogress";
                    }

                }

                if (Personnel[0].Is_Federal == "yes")
                {
                    if (string.IsNullOrEmpty(Personnel[0].Federal_Info))
                    {
                        result.personnel = "Inprogress";
                    }

                }

                if (Personnel[0].Is_Violation_Of_State == "yes")
                {
                    if (string.IsNullOrEmpty(Personnel[0].Violation_Of_State_Info))
                    {
                        result.personnel = "Inprogress";
                    }

                }
            }

            // Each Any here is a separate database query because Experience is still an
            // IQueryable. The rule itself matches GetScreenStatus.
            result.Experience = Experience.Any() && !Experience.Any(a => string.IsNullOrEmpty(a.ContractPrice))
                                                 && !Experience.Any(a => string.IsNullOrEmpty(a.ProjectName))
                                                 && !Experience.Any(a => string.IsNullOrEmpty(a.Type))
                                                 && !Experience.Any(a => a.CompletionDate == default(DateTime))
                                          ? "Completed"
                                          : "Inprogress";


            flag = false;
            // Surety grading follows the same answer combinations as GetScreenStatus: no/no, risk
            // manager only, bond only, or both.
            if (Surity != null && !string.IsNullOrEmpty(Surity.Is_Surety_Bond) && !string.IsNullOrEmpty(Surity.Is_Risk_Manager))
            {
                if (Surity.Is_Surety_Bond == "no" && Surity.Is_Risk_Manager == "no")
                {
                    flag = true;
                }
                else if (Surity.Is_Surety_Bond == "no" && Surity.Is_Risk_Manager == "yes")
                {
                    if (!string.IsNullOrEmpty(Surity.Risk_Manager_Name) && !string.IsNullOrEmpty(Surity.Risk_Manager_Email))
                    {
                        flag = true;
                    }
                }

                else if (Surity.Is_Surety_Bond == "yes" && Surity.Is_Risk_Manager == "no")
                {
                    if (!string.IsNullOrEmpty(Surity.Surety_Agent_Email) && !string.IsNullOrEmpty(Surity.Surety_Company_Name) && !string.IsNullOrEmpty(Surity.Surety_Agent_Name)
                     && !string.IsNullOrEmpty(Surity.Surety_Agent_Email) && !string.IsNullOrEmpty(Surity.Surety_Agent_Phone)
                     && !string.IsNullOrEmpty(Surity.Bonding_Limit) && !string.IsNullOrEmpty(Surity.Available_Bonding)
                     && !string.IsNullOrEmpty(Surity.Aggregate_Bonding)
                     && Surity.Files?.Count > 0)
                    {
                        flag = true;
                    }

                }
                else if (Surity.Is_Risk_Manager == "yes" && Surity.Is_Surety_Bond == "yes")
                {
                    if (!string.IsNullOrEmpty(Surity.Risk_Manager_Name) && !string.IsNullOrEmpty(Surity.Risk_Manager_Email))
                    {
                        flag = true;

                    }
                    if (flag && !string.IsNullOrEmpty(Surity.Surety_Company_Name) && !string.IsNullOrEmpty(Surity.Surety_Agent_Name)
                     && !string.IsNullOrEmpty(Surity.Surety_Agent_Email) && !string.IsNullOrEmpty(Surity.Surety_Agent_Phone)
                     && !string.IsNullOrEmpty(Surity.Bonding_Limit) && !string.IsNullOrEmpty(Surity.Available_Bonding)
                     && !string.IsNullOrEmpty(Surity.Aggregate_Bonding) && Surity.Files?.Count > 0)
                    {
                        flag = true;
                    }

                }

            }
            result.Surity = flag ? "Completed" : "Inprogress";

            // A signature row whose file count is not zero gives Completed; a missing row gives
            // Inprogress.
            result.Signature = Signature != null ? Signature?.Files?.Count != 0 ? "Completed" : "Inprogress" : "Inprogress";

            // Standing is "true" only when signature, surety, personnel, finance, reference,
            // organization and safety are all Completed. Experience is not part of this test.
            result.Standing = (result.Signature == "Completed" && result.Surity == "Completed" && result.personnel == "Completed" && result.Finance == "Completed"
                && result.Reference == "Completed" && result.OrganizationStatus == "Completed" && result.Safety == "Completed" ) ? "true" : "false";

            var results = new List<Organization>();
            results.Add(result);
            return results;
        }

        /// <summary>
        /// Base organization query through the unit of work: non-deleted rows with their
        /// non-deleted files included. Get, GetRecords, Create, Update, UpdateStatus and Delete all
        /// start from it, so none of them sees a soft-deleted organization.
        /// </summary>
        private IQueryable<Organization> GetQuery()
        {
            return _uow.Query<Organization>()
                .Include(x => x.Files.Where(z => !z.IsDeleted))
                .Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Non-deleted Risk rows; GetRisk narrows them to one organization.
        /// </summary>
        private IQueryable<Risk> GetRiskQuery()
        {

            return _uow.Query<Risk>().Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Non-deleted financial rows together with their non-deleted files; GetFinancial narrows
        /// them to one company.
        /// </summary>
        private IQueryable<Financial> Getfinance()
        {

            return _uow.Query<Financial>()
                .Include(x => x.Files.Where(z => !z.IsDeleted)).Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Non-deleted reference rows; the public GetReference overload narrows them to one
        /// company.
        /// </summary>
        private IQueryable<Reference> GetReference()
        {


            return _uow.Query<Reference>().Where(x => !x.IsDeleted);
        }

        private IQueryable<Reference> GetReference1()
        {


            return _uow.Query<Reference>().Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Non-deleted safety rows with their non-deleted files. UpdateStatus reads the supplier
        /// answer and the safety officer's contact from the result.
        /// </summary>
        private IQueryable<Safety> GetSafety()
        {

            return _uow.Query<Safety>().Include(x => x.Files.Where(z => !z.IsDeleted)).Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Returns a query, not a row. Nothing runs until the caller enumerates it, and an unknown
        /// or soft-deleted id yields an empty sequence.
        /// </summary>
        public IQueryable<Organization> Get(int id)
        {
            var result = GetQuery().Where(x => x.Id == id);

            if (result == null)
            {
                throw new NotFoundException("Organizational Details not found");
            }

            return result;

        }

        public IQueryable<Organization> Get()
        {
            return GetQuery();
        }

        /// <summary>
        /// The organizations waiting for a reviewer: the first risk reviewer gets those under Risk Review I,
        /// the final risk reviewer those under Risk Review II, and every other user type gets them all.
        /// </summary>
        public IQueryable<Organization> GetRecords(string usertype)
        {
            var status = usertype == "RiskUser" ? "Under Risk Review I" : usertype == "RiskUser2" ? "Under Risk Review II" : null;
            return status == null ? GetQuery() : GetQuery().Where(x => x.PreQualification_Status == status);
        }

        /// <summary>
        /// Deferred query of one organization's non-deleted risk rows, matched on OrganizationId.
        /// </summary>
        public IQueryable<Risk> GetRisk(int id)
        {
            return GetRiskQuery().Where(x => x.OrganizationId == id);

        }

        /// <summary>
        /// Deferred query of one company's non-deleted financial rows and their live files, matched
        /// on CompanyId.
        /// </summary>
        public IQueryable<Financial> GetFinancial(int id)
        {
            return Getfinance().Where(x => x.CompanyId == id);

        }

        /// <summary>
        /// Deferred query of one company's non-deleted references.
        /// </summary>
        public IQueryable<Reference> GetReference(int id)
        {
            return GetReference().Where(x => x.CompanyId == id);

        }

        /// <summary>
        /// Deferred query of one company's non-deleted safety rows and their live files.
        /// </summary>
        public IQueryable<Safety> GetSafety(int id)
        {
            return GetSafety().Where(x => x.CompanyId == id);

        }

        /// <summary>
        /// Matches on vendor id OR tax id, so an organization that shares either value is returned.
        /// With several matches, FirstOrDefault returns whichever row the database yields first.
        /// Throws NotFoundException when nothing matches.
        /// </summary>
        public Organization Get(int vendorid, int taxid)
        {
            var result = GetQuery().FirstOrDefault(x => x.VendorID == vendorid || x.TaxID == taxid);

            if (result == null)
            {
                throw new NotFoundException("Organizational Details not found");
            }

            return result;

        }

        /// <summary>
        /// Create returns an existing match unchanged when a non-deleted organization has the same
        /// vendor id, tax id and company name; the model's other fields and attachments are then
        /// ignored. Otherwise the new row is saved first, so it has an Id before SaveFiles uses
        /// that Id in folder names and Files rows.
        /// </summary>
        public async Task<Organization> Create(OrganizationDTO model)
        {
            var OrganizationExists = GetQuery().FirstOrDefault(x => x.VendorID == model.VendorID && x.TaxID == model.TaxID && x.CompanyName == model.CompanyName);

            if (OrganizationExists != null)
            {
                return OrganizationExists;
            }
            string File_Type = "";
            var Organization = new Organization
            {

                VendorID = model.VendorID,
                TaxID = model.TaxID,
                CompanyName = model.CompanyName,
                Org_Type = model.Org_Type,
                Org_Other_Details = model.Org_Other_Details,
                Date_Of_Incorporation = model.Date_Of_Incorporation,
                State_Of_Incorporation = model.State_Of_Incorporation,

                Contact_Name = model.Contact_Name,
                Contact_Email = model.Contact_Email,
                Contact_Mobile = model.Contact_Mobile,
                Contact_Mobile_Ext = model.Contact_Mobile_Ext,
                Is_Certified_Diverse = model.Is_Certified_Diverse,
                Is_Parent_Company = model.Is_Parent_Company,
                Parent_Company_Name = model.Parent_Company_Name,

                Parent_Company_Address1 = model.Parent_Company_Address1,
                Parent_Company_Address2 = model.Parent_Company_Address2,
                Parent_Company_City = model.Parent_Company_City,
                Parent_Company_State = model.Parent_Company_State,
                Parent_Company_Zipcode = model.Parent_Company_Zipcode,
                Parent_Company_Country = model.Parent_Company_Country,
                Parent_Company_FEIN = model.Parent_Company_FEIN,
                Geographic_Area = model.Geographic_Area,
                Percentage_Of_Annual_Revenue = model.Percentage_Of_Annual_Revenue,
                Executive_Officer_Name = model.Executive_Officer_Name,
                Executive_Officer_Title = model.Executive_Officer_Title,
                Executive_Officer_Email = model.Executive_Officer_Email,
                Executive_Officer_Name2 = model.Executive_Officer_Name2,
                Executive_Officer_Title2 = model.Executive_Officer_Title2,
                Executive_Officer_Email2 = model.Executive_Officer_Email2,

                Is_Bank_Ruptcy = model.Is_Bank_Ruptcy,
                Bank_Ruptcy_Info = model.Bank_Ruptcy_Info,
                Is_Limit_Licenses = model.Is_Limit_Licenses,
                Limit_Licenses_Info = model.Limit_Licenses_Info,
                Is_Suspended_Licenses = model.Is_Suspended_Licenses,
                Suspended_Licenses_Info = model.Suspended_Licenses_Info,
                PreQualification_Status = model.PreQualification_Status,
                Approved_Date = model.Approved_Date,
                Reject_Reason = model.Reject_Reason,
                CreatedDate = DateTime.Now,
                UpdatedDate = DateTime.Now,
                CreateUser = model.CreatedBy,
                UpdatedUser = model.CreatedBy,
                Annual_Construction_2_Years = model.annual_Construction_2_Years,
                Annual_Construction_3_Years = model.annual_Construction_3_Years,
                Annual_Construction_Last_Year = model.annual_Construction_Last_Year,
                Fenvovan_Region = model.Fenvovan_Region,
                Fenvovan_Dollar = model.Fenvovan_Dollar,
                SubcontractorUpdateDate = DateTime.Now,
            };

            // The commit must come before SaveFiles, because the database-generated Id is needed
            // for the Documents path, the stored file names and the OrganizationId of each Files
            // row.
            _uow.Add(Organization);
            await _uow.CommitAsync();
            // Only the W9 attachment list is saved, and its files are tagged with the
            // W9_Document_Attachment file type.
            if (model.W9_Document_Attachment != null)
            {
                // code for saving files
                File_Type = "W9_Document_Attachment";
                await SaveFiles(model.W9_Document_Attachment, Organization, File_Type);
            }
            return Organization;

        }

        /// <summary>
        /// Writes each non-empty upload under ContentRoot\Documents\&lt;organization
        /// id&gt;\Organization and records a Files row whose File_Path is a download URL. Each file
        /// is committed separately, so a failure partway leaves the earlier files saved. Returns
        /// the last Files row created, or an empty Files object when nothing was written.
        /// </summary>
        public async Task<Files> SaveFiles(List<IFormFile> formFile, Organization Organization, string FileType)
        {
            var filePath = "";
            var filename = "";
            var Files = new Files();


            // The per-organization folder is created on the first upload. CreateDirectory also
            // creates any missing parent folders, such as Documents itself.
            if (!Directory.Exists(_hostingEnvironment.ContentRootPath + "\\" + "Documents" + "\\" + Organization.Id.ToString() + "\\Organization"))
            {
                Directory.CreateDirectory(_hostingEnvironment.ContentRootPath + "\\" + "Documents" + "\\" + Organization.Id.ToString() + "\\Organization");
            }
            foreach (var file in formFile)
            {
                // filePath is cleared at the start of each iteration because it holds a disk path
                // and later a URL.
                filePath = "";
                // Zero-length uploads are skipped and produce neither a file on disk nor a Files
                // row.
                if (file.Length > 0)
                {
                    filename = Organization.Id.ToString() + "-" + DateTime.Now.ToFileTime().ToString()
                                                               + '-' + System.IO.Path.GetFileName(file.FileName);
                    filePath = System.IO.Path.Combine(_hostingEnvironment.ContentRootPath + "\\" + "Documents" + "\\" + Organization.Id.ToString() + "\\Organization", filename);
                    // FileMode.Create overwrites any existing file with that name. The using block
                    // closes the stream before the database row is added.
                    using (Stream fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        await file.CopyToAsync(fileStream);
                    }


                    //SAVE IN FILE DB TABLE
                    var request = this._httpContextAccessor.HttpContext.Request;
                    // After the disk write, filePath is reused as the public URL stored in
                    // File_Path. The configured applicationIISName is inserted directly before
                    // api/, so any separator has to be part of the configured value. The key must
                    // exist, because ToString is called on its value.
                    var absoluteUri = $"{request.Scheme}://{request.Host.ToUriComponent()}";
                    filePath = absoluteUri + "/" + this._Configuration["applicationIISName"].ToString()+ "api/Download/DownloadPdfFile/" + Organization.Id.ToString() + "/Organization/" + filename;
                    // File_Name keeps the client's original name, while the name on disk carries
                    // the id and file-time prefix.
                    Files = new Files
                    {
                        OrganizationId = Organization.Id,
                        Screen_Type = "Organization",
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

        /// <summary>
        /// Overwrites every editable organization field from the model, including status, approval
        /// date and reject reason. A field left empty in the model replaces the stored value
        /// instead of keeping it. Throws NotFoundException for an unknown or soft-deleted id. Any
        /// W9 attachments are saved after the commit.
        /// </summary>
        public async Task<Organization> Update(int id, OrganizationDTO model)
        {
            string File_Type = "";
            var Organization = GetQuery().FirstOrDefault(x => x.Id == id);

            if (Organization == null)
            {
                throw new NotFoundException("Organizational Details not found");
            }

            Organization.VendorID = model.VendorID;
            Organization.TaxID = model.TaxID;
            Organization.CompanyName = model.CompanyName;
            Organization.Org_Type = model.Org_Type;
            Organization.Org_Other_Details = model.Org_Other_Details;
            Organization.Date_Of_Incorporation = model.Date_Of_Incorporation;
            Organization.State_Of_Incorporation = model.State_Of_Incorporation;

            Organization.Contact_Name = model.Contact_Name;
            Organization.Contact_Email = model.Contact_Email;
            Organization.Contact_Mobile = model.Contact_Mobile;
            Organization.Contact_Mobile_Ext = model.Contact_Mobile_Ext;
            Organization.Is_Certified_Diverse = model.Is_Certified_Diverse;
            Organization.Is_Parent_Company = model.Is_Parent_Company;
            Organization.Parent_Company_Name = model.Parent_Company_Name;

            Organization.Parent_Company_Address1 = model.Parent_Company_Address1;
            Organization.Parent_Company_Address2 = model.Parent_Company_Address2;
            Organization.Parent_Company_City = model.Parent_Company_City;
            Organization.Parent_Company_State = model.Parent_Company_State;
            Organization.Parent_Company_Zipcode = model.Parent_Company_Zipcode;
            Organization.Parent_Company_Country = model.Parent_Company_Country;
            Organization.Parent_Company_FEIN = model.Parent_Company_FEIN;
            Organization.Geographic_Area = model.Geographic_Area;
            Organization.Percentage_Of_Annual_Revenue = model.Percentage_Of_Annual_Revenue;
            Organization.Executive_Officer_Name = model.Executive_Officer_Name;
            Organization.Executive_Officer_Title = model.Executive_Officer_Title;
            Organization.Executive_Officer_Email = model.Executive_Officer_Email;
            Organization.Executive_Officer_Name2 = model.Executive_Officer_Name2;
            Organization.Executive_Officer_Title2 = model.Executive_Officer_Title2;
            Organization.Executive_Officer_Email2 = model.Executive_Officer_Email2;

            Organization.Is_Bank_Ruptcy = model.Is_Bank_Ruptcy;
            Organization.Bank_Ruptcy_Info = model.Bank_Ruptcy_Info;
            Organization.Is_Limit_Licenses = model.Is_Limit_Licenses;
            Organization.Limit_Licenses_Info = model.Limit_Licenses_Info;
            Organization.Is_Suspended_Licenses = model.Is_Suspended_Licenses;
            Organization.Suspended_Licenses_Info = model.Suspended_Licenses_Info;
            Organization.PreQualification_Status = model.PreQualification_Status;
            Organization.Approved_Date = model.Approved_Date;
            Organization.Reject_Reason = model.Reject_Reason;
            Organization.UpdatedDate = DateTime.Now;
            Organization.UpdatedUser = model.UpdatedBy;
            Organization.Annual_Construction_2_Years = model.annual_Construction_2_Years;
            Organization.Annual_Construction_3_Years = model.annual_Construction_3_Years;
            Organization.Annual_Construction_Last_Year = model.annual_Construction_Last_Year;
            Organization.Fenvovan_Region = model.Fenvovan_Region;
            Organization.Fenvovan_Dollar = model.Fenvovan_Dollar;
            Organization.SubcontractorUpdateDate = DateTime.Now;

            _uow.Update(Organization);
            // Committing before SaveFiles keeps the field changes even if a file write later
            // fails.
            await _uow.CommitAsync();

            if (model.W9_Document_Attachment != null)
            {
                // code for saving files
                File_Type = "W9_Document_Attachment";
                await SaveFiles(model.W9_Document_Attachment, Organization, File_Type);
            }
            return Organization;

        }

        /// <summary>
        /// Applies a status change selected by model.User_Type and sends the matching
        /// notifications. Leaving Reviewed &amp; Prequalified for Interim Review only records the
        /// interim review and the new status, then returns. Safety Reviewed and Financial Reviewed
        /// first approve the latest pending calculation. The Subcontractor, RiskUser and RiskUser2
        /// branches then set the status, add Risk rows for reviewer decisions, and mail the parties
        /// whose names and addresses are passed in.
        /// </summary>
        public async Task<Organization> UpdateStatus(int id, OrganizationDTO model, string RiskUserName, string RiskUserMail, string RiskUserName2, string RiskUserMail2,
                                                          string OperationName, string OperationEmail, string SafetyUserName, string SafetyUserMail, string MBPLink)
        {

            var mailcontent = "";
            string SubContractorName = "";
            string SubContractormail = "";
            string SubContractorVendorID = "";
            string SubContractorTaxID = "";
            string Status = "";
            Risk Risk;

            var Organization = GetQuery().FirstOrDefault(x => x.Id == id);

            if (Organization == null)
            {
                throw new NotFoundException("Organizational Details not found");
            }
            // The organization's contact person is the subcontractor recipient of the mails below.
            // VendorID and TaxID are nullable; a missing value turns into an empty string through
            // ToString.
            SubContractorName = Organization.Contact_Name;
            SubContractormail = Organization.Contact_Email;
            SubContractorVendorID = Organization.VendorID.ToString();
            SubContractorTaxID = Organization.TaxID.ToString();

            // IsApprovedOnce is set before any branch runs, and nothing in this method sets it
            // back to false. It reaches the database with whichever commit runs next.
            if (model.PreQualification_Status == "Reviewed & Prequalified")
            {
                Organization.IsApprovedOnce = true;
            }

            // This path runs only when leaving Reviewed & Prequalified. AddInterim must run first,
            // because it stores the current status as PrevStatus before InterimOrganizationUpdate
            // overwrites it. No mail is sent on this path.
            if (model.PreQualification_Status == "Interim Review" && Organization.PreQualification_Status == "Reviewed & Prequalified")
            {
                await AddInterim(Organization, model.UpdatedBy);
                await InterimOrganizationUpdate(Organization, model);
                return Organization;
            }

            if (model.PreQualification_Status == "Safety Reviewed")
            {
                // Safety Reviewed approves only the newest unapproved safety calculation by Year.
                // With pending rows for two years, only the later year is marked approved.
                var safetyCal = await _context.SafetyCalculation.Where(a => a.CompanyId == id && a.SafetyApproved == false).ToListAsync();
                var item = safetyCal.OrderByDescending(a => a.Year).FirstOrDefault();
                if (item != null)
                {
                    item.SafetyApproved = true;
                    _uow.Update(item);
                }
                // The commit runs even when no pending calculation exists, which also saves any
                // other tracked change such as IsApprovedOnce.
                await _uow.CommitAsync();
            }
            else if (model.PreQualification_Status == "Financial Reviewed")
            {
                var financeCal = await _context.FinancialCalculation.Where(a => a.CompanyId == id && a.FinancialApproved == false).ToListAsync();
                // Financial Reviewed picks the unapproved calculation with the latest
                // FinancialYearEndDate and marks only that one approved.
                var item = financeCal.OrderByDescending(a => a.FinancialYearEndDate).FirstOrDefault();
                if (item != null)
                {
                    item.FinancialApproved = true;
                    _uow.Update(item);
                }
                await _uow.CommitAsync();
            }

            // After a calculation approval, control still falls through to the user-type branches,
            // so a Safety Reviewed or Financial Reviewed request also becomes the organization's
            // status there.
            if (model.User_Type == "Subcontractor")                                  //Update by Subcontractor
            {

                // A subcontractor update sets the requested status and stamps both the general
                // update date and SubcontractorUpdateDate.
                Organization.PreQualification_Status = model.PreQualification_Status;
                Organization.UpdatedDate = DateTime.Now;
                Organization.UpdatedUser = model.UpdatedBy;
                Organization.SubcontractorUpdateDate = DateTime.Now;
                await _uow.CommitAsync();

                var Reference = GetReference(id).Where(x => x.CompanyId == id);
                if (Reference != null)
                {
                    await _uow.CommitAsync();
                }

                // The risk reviewer receives the financial template addressed with the reviewer's
                // name. The subcontractor receives its own copy with the subcontractor's name in
                // the greeting. Each mail is skipped when its address is empty.
                if (!string.IsNullOrEmpty(RiskUserMail))
                {

                    mailcontent = Fill_Financial_Content(RiskUserName, SubContractorName, SubContractorVendorID, MBPLink);
                    var Mail = new MailRequest
                    {
                        Subject = _mailSettings.DisplayName,
                        Body = mailcontent,
                        ToEmail = RiskUserMail
                    };
                    await mailService.SendEmailAsync(Mail);
                }
                if (!string.IsNullOrEmpty(SubContractormail))
                {
                    mailcontent = Fill_Financial_User_Content(RiskUserName, SubContractorName, SubContractorVendorID, MBPLink);
                    var Mail = new MailRequest
                    {
                        Subject = _mailSettings.DisplayName,
                        Body = mailcontent,
                        ToEmail = SubContractormail
                    };
                    await mailService.SendEmailAsync(Mail);
                }

            }

            else if (model.User_Type == "RiskUser")                                  //Update by Risk First Reviewer
            {
                // The first reviewer's decision records the reject reason, the new status and an
                // approval date. UpdatedUser is set to the reviewer's name.
                Organization.Reject_Reason = model.Reject_Reason;
                Organization.PreQualification_Status = model.PreQualification_Status;
                Organization.Approved_Date = DateTime.Now;
                Organization.UpdatedDate = DateTime.Now;
                Organization.UpdatedUser = RiskUserName;

                await _uow.CommitAsync();
                // Every status other than Additional Info Needed from Subcontractor (compared
                // case-insensitively) is recorded on the Risk row as Approved. The send-back
                // status is recorded as given.
                if (model.PreQualification_Status.ToUpper() != "ADDITIONAL INFO NEEDED FROM SUBCONTRACTOR")
                {
                    Status = "Approved";
                }
                else
                {
                    Status = model.PreQualification_Status;
                }


                // Each decision adds a new Risk row that fills only the first reviewer's fields;
                // earlier Risk rows are left as they were.
                Risk = new Risk
                {
                    OrganizationId = id,
                    Risk_Reviewer_1_Status = Status,
                    Reviewer_1_Approved_Date = DateTime.Now,
                    Risk_Reviewer_1_Reason = model.Reject_Reason,
                    Risk_Reviewer_1_Approved_Notes = model.Approved_Notes,
                    CreatedDate = DateTime.Now,
                    UpdatedDate = DateTime.Now,
                    CreateUser = "",
                    UpdatedUser = ""
                };

                _uow.Add(Risk);
                await _uow.CommitAsync();

                // On the approve path the company's non-deleted safety row has to exist, because
                // its supplier answer is read directly.
                var safety = GetSafety(id).FirstOrDefault(x => x.CompanyId == id);
                // No mail is sent when the first reviewer's new status is Under Risk Review II.
                // For any other status, the approve mails go out, or the send-back mail goes to
                // the subcontractor.
                if (model.PreQualification_Status != "Under Risk Review II")
                {
                    if (model.PreQualification_Status.ToUpper() != "ADDITIONAL INFO NEEDED FROM SUBCONTRACTOR")
                    {
                        // The safety officer is mailed only for suppliers answering NO that have
                        // an officer email on file. The subcontractor's safety copy is sent only
                        // together with that mail.
                        if (safety.Is_Supplier.ToUpper() == "NO")
                        {
                            if (!string.IsNullOrEmpty(safety.Safety_Officer_Email))
                            {
                                mailcontent = Fill_Safety_Content(safety.Safety_Officer_Name, SubContractorName, SubContractorVendorID, SubContractorTaxID, MBPLink);
                                var SMail = new MailRequest
                                {
                                    Subject = "Safety Program information submitted your review",
                                    Body = mailcontent,
                                    ToEmail = safety.Safety_Officer_Email
                                };
                                await mailService.SendEmailAsync(SMail);

                                if (!string.IsNullOrEmpty(SubContractormail))
                                {
                                    mailcontent = Fill_Safety_User_Content(SubContractorName, SubContractorVendorID, MBPLink);
                                    var SMail1 = new MailRequest
                                    {
                                        Subject = _mailSettings.DisplayName,
                                        Body = mailcontent,
                                        ToEmail = SubContractormail
                                    };
                                    await mailService.SendEmailAsync(SMail1);
                                }
                            }
                        }

                        // The second reviewer is mailed with their own name filled in, and the
                        // subcontractor receives a copy when an address is known.
                        mailcontent = Fill_Reviewer_1_Content(RiskUserName2, SubContractorName, SubContractorVendorID, MBPLink);
                        var Mail = new MailRequest
                        {
                            Subject = _mailSettings.DisplayName,
                            Body = mailcontent,
                            ToEmail = RiskUserMail2
                        };
                        await mailService.SendEmailAsync(Mail);


                        if (!string.IsNullOrEmpty(SubContractormail))
                        {
                            mailcontent = Fill_Reviewer_1_User_Content(RiskUserName2, SubContractorName, SubContractorVendorID, MBPLink);
                            var Mail1 = new MailRequest
                            {
                                Subject = _mailSettings.DisplayName,
                                Body = mailcontent,
                                ToEmail = SubContractormail
                            };
                            await mailService.SendEmailAsync(Mail1);
                        }

                    }
                    else
                    {
                        // The send-back mail carries the reject reason and goes to the
                        // subcontractor's contact email.
                        mailcontent = Fill_Send_Back_Content(RiskUserName, SubContractorName, SubContractorVendorID, model.Reject_Reason, MBPLink);
                        var Mail1 = new MailRequest
                        {
                            Subject = _mailSettings.DisplayName,
                            Body = mailcontent,
                            ToEmail = SubContractormail
                        };
                        await mailService.SendEmailAsync(Mail1);
                    }
                }
            }

            else if (model.User_Type == "RiskUser2")                                  //Update by Risk Final Reviewer
            {

                // The final reviewer's update sets status and approval date and stores an empty
                // UpdatedUser.
                Organization.PreQualification_Status = model.PreQualification_Status;
                Organization.Approved_Date = DateTime.Now;
                Organization.UpdatedDate = DateTime.Now;
                Organization.UpdatedUser = "";

                _uow.Update(Organization);
                await _uow.CommitAsync();

                // As for the first reviewer, every status except the send-back status is recorded
                // as Approved on the new Risk row.
                if (model.PreQualification_Status.ToUpper() != "ADDITIONAL INFO NEEDED FROM SUBCONTRACTOR")
                {
                    Status = "Approved";
                }
                else
                {
                    Status = model.PreQualification_Status;
                }


                // Same pattern as the first review: a new Risk row that fills only the reviewer 2
                // fields.
                Risk = new Risk
                {
                    OrganizationId = id,
                    Risk_Reviewer_2_Status = Status,
                    Reviewer_2_Approved_Date = DateTime.Now,
                    Risk_Reviewer_2_Reason = model.Reject_Reason,
                    Risk_Reviewer_2_Approved_Notes = model.Approved_Notes,
                    CreatedDate = DateTime.Now,
                    UpdatedDate = DateTime.Now,
                    CreateUser = "",
                    UpdatedUser = ""
                };

                _uow.Add(Risk);
                await _uow.CommitAsync();

                // No mail is sent from here when the final status is Reviewed & Prequalified.
                // Other approved statuses notify the first reviewer and operations. The send-back
                // status mails the subcontractor with the final reviewer's reason.
                if (model.PreQualification_Status != "Reviewed & Prequalified")
                {

                    if (model.PreQualification_Status.ToUpper() != "ADDITIONAL INFO NEEDED FROM SUBCONTRACTOR")
                    {
                        mailcontent = Fill_Reviewer_2_Content(RiskUserName, SubContractorName, SubContractorVendorID, MBPLink);
                        var Mail = new MailRequest
                        {
                            Subject = _mailSettings.DisplayName,
                            Body = mailcontent,
                            ToEmail = RiskUserMail
                        };
                        await mailService.SendEmailAsync(Mail);


                        mailcontent = Fill_Operation_Content(OperationName, SubContractorName, SubContractorVendorID, MBPLink);
                        var Mail1 = new MailRequest
                        {
                            Subject = _mailSettings.DisplayName,
                            Body = mailcontent,
                            ToEmail = OperationEmail
                        };
                        await mailService.SendEmailAsync(Mail1);

                    }
                    else
                    {
                        mailcontent = Fill_Send_Back_Content(RiskUserName2, SubContractorName, SubContractorVendorID, model.Reject_Reason, MBPLink);
                        var Mail1 = new MailRequest
                        {
                            Subject = _mailSettings.DisplayName,
                            Body = mailcontent,
                            ToEmail = SubContractormail
                        };
                        await mailService.SendEmailAsync(Mail1);
                    }
                }
            }
            return Organization;

        }

        /// <summary>
        /// Records the start of an interim review, with the organization's current status stored as
        /// PrevStatus. TaxID and VendorID are read through .Value, so both must be set; otherwise
        /// InvalidOperationException is thrown before anything is saved.
        /// </summary>
        private async Task AddInterim(Organization Organization, string updatedBy)
        {

            var interim = new InterimReview()
            {
                Cancelled = false,
                CompanyId = Organization.Id,
                CreatedDate = System.DateTime.Now,
                CreateUser = updatedBy,
                InterimStartDate = System.DateTime.Now,
                PrevStatus = Organization.PreQualification_Status,
                TaxId = Organization.TaxID.Value,
                VendorId = Organization.VendorID.Value,
            };

            _uow.Add(interim);
            await _uow.CommitAsync();

        }
        /// <summary>
        /// Sets only status, update date and updating user, then commits. After this, the earlier
        /// status survives only in the InterimReview row.
        /// </summary>
        private async Task InterimOrganizationUpdate(Organization Organization, OrganizationDTO model)
        {
            Organization.PreQualification_Status = model.PreQualification_Status;
            Organization.UpdatedDate = DateTime.Now;
            Organization.UpdatedUser = model.UpdatedBy;
            _uow.Update(Organization);
            await _uow.CommitAsync();
        }

        /// <summary>
        /// Soft delete: sets IsDeleted and commits, leaving the row and its files in place.
        /// Afterwards the GetQuery-based methods no longer find the organization, and the not-found
        /// methods, including a repeated Delete, throw NotFoundException.
        /// </summary>
        public async Task Delete(int id)
        {
            var Organization = GetQuery().FirstOrDefault(u => u.Id == id);
            if (Organization == null)
            {

                throw new NotFoundException("Organizational Details not found");

            }

            if (Organization.IsDeleted)
                return;

            Organization.IsDeleted = true;

            await _uow.CommitAsync();
        }

        /// <summary>
        /// Every Fill_ method reads its HTML template from MailTemplates under the content root on
        /// each call, then fills angle-bracket placeholders with string Replace. Replace
        /// substitutes every occurrence and inserts values as given. A null value removes the
        /// placeholder, and a placeholder absent from the template is simply not filled.
        /// </summary>
        public string Fill_Reviewer_1_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//FR2_to_Risk_Team.html");

            Fillcontent = body.Replace("<RiskUserName>", RiskUserName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }

        /// <summary>
        /// The subcontractor copy greets the subcontractor: its &lt;RiskUserName&gt; placeholder
        /// receives the subcontractor name.
        /// </summary>
        public string Fill_Reviewer_1_User_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//FS2_to_subcontractor.html");

            Fillcontent = body.Replace("<RiskUserName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }

        /// <summary>
        /// Used on the final reviewer's approve path to notify the first reviewer by name.
        /// </summary>
        public string Fill_Reviewer_2_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Notifiers_FS2_to_RiskTeam.html");

            Fillcontent = body.Replace("<RiskUserName>", RiskUserName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }

        /// <summary>
        /// The operations template uses its own &lt;OperationUserName&gt; placeholder for the
        /// greeting.
        /// </summary>
        public string Fill_Operation_Content(string OperationName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Notifiers_FO1_to_Operations.html");

            Fillcontent = body.Replace("<OperationUserName>", OperationName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }


        /// <summary>
        /// Sent to the risk reviewer when a subcontractor submits a status change.
        /// </summary>
        public string Fill_Financial_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Financial_Mail.html");

            Fillcontent = body.Replace("<RiskUserName>", RiskUserName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }

        /// <summary>
        /// The subcontractor's copy of the submission notice; the greeting placeholder receives the
        /// subcontractor name.
        /// </summary>
        public string Fill_Financial_User_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Financial_User_Mail.html");

            Fillcontent = body.Replace("<RiskUserName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }

        /// <summary>
        /// The send-back body also fills &lt;Reason&gt;. Its greeting receives the subcontractor
        /// name, so the reviewer name passed as the first argument does not appear in the output.
        /// </summary>
        public string Fill_Send_Back_Content(string RiskUserName, string SubContractorName, string SubContractorVendorID, string Reason, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Send_Back_Mail.html");

            Fillcontent = body.Replace("<RiskUserName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<Reason>", Reason);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }

        /// <summary>
        /// Fills only the contact person and the subcontractor name in the experience template.
        /// </summary>
        public string Fill_Reference_Content(string Contact_Person, string SubContractorName)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Experience_Mail.html");

            Fillcontent = body.Replace("<ReferenceUserName>", Contact_Person);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            return Fillcontent;
        }
        /// <summary>
        /// Fills the greeting with the subcontractor name and adds the vendor id.
        /// </summary>
        public string Fill_Reference_User_Content(string SubContractorName, string SubContractorVendorID)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Experience_User_Mail.html");

            Fillcontent = body.Replace("<ReferenceUserName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            return Fillcontent;
        }
        /// <summary>
        /// The safety officer mail additionally fills the tax id placeholder, so the officer sees
        /// vendor and tax id together.
        /// </summary>
        public string Fill_Safety_Content(string SafetyUserName, string SubContractorName, string SubContractorVendorID, string SubContractorTaxID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Safety_Mail.html");

            Fillcontent = body.Replace("<SafetyUserName>", SafetyUserName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            Fillcontent = Fillcontent.Replace("<SubcontractorTaxID>", SubContractorTaxID);
            Fillcontent = Fillcontent.Replace("<MBPLink>", MBPLink);
            return Fillcontent;
        }

        /// <summary>
        /// The subcontractor's safety notice fills &lt;UserName&gt;, the subcontractor name and the
        /// vendor id.
        /// </summary>
        public string Fill_Safety_User_Content(string SubContractorName, string SubContractorVendorID, string MBPLink)
        {
            string body = string.Empty;
            string Fillcontent = string.Empty;
            body = System.IO.File.ReadAllText(_hostingEnvironment.ContentRootPath + "//MailTemplates//Safety_User_Mail.html");

            Fillcontent = body.Replace("<UserName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorName>", SubContractorName);
            Fillcontent = Fillcontent.Replace("<SubcontractorVendorID>", SubContractorVendorID);
            return Fillcontent;
        }

    }

}
