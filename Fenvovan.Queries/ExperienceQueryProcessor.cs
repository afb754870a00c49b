/*
 * Maintains a company's Experience rows through the unit of work, hiding rows flagged IsDeleted
 * from every read. Create takes a batch of lines and, for each one, either inserts it or updates
 * the live row with the same Id, committing after every line. It then re-reads and returns the
 * last line handled. Update changes only the project name and update audit fields of one row, and
 * Delete flags a row as deleted.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using Fenvovan.Api.Models;
using Microsoft.EntityFrameworkCore;
using Fenvovan.Api.Common.Exceptions;
using Fenvovan.Api.Common.Email;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;

namespace Fenvovan.Queries
{
    public class ExperienceQueryProcessor : IExperienceQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IMailService mailService;
        private readonly MailSettings _mailSettings;
        private readonly IHostingEnvironment _hostingEnvironment;

        private readonly IOrganizationQueryProcessor _query;

        public ExperienceQueryProcessor(IUnitOfWork uow, IMailService mailService, IOptions<MailSettings> mailSettings, IHostingEnvironment hostingEnvironment, IOrganizationQueryProcessor query)
        {
            _uow = uow;
            _query = query;
            _mailSettings = mailSettings.Value;
            _hostingEnvironment = hostingEnvironment;
            this.mailService = mailService;
        }

        public IQueryable<Experience> Get()
        {
            return GetQuery();
        }
        private IQueryable<Experience> GetQuery()
        {
            return _uow.Query<Experience>().Where(x => !x.IsDeleted);
        }
        /// <summary>
        /// Filters by CompanyId, so the parameter is a company Id and the result is all of that
        /// company's live rows. An empty result raises NotFoundException.
        /// </summary>
        public IQueryable<Experience> Get(int id)
        {
            var result = GetQuery().Where(x => x.CompanyId == id);
            if (result.Any())
            {
                return result;
            }
            else
            {
                throw new NotFoundException("Experience Details not found");
            }
        }

        /// <summary>
        /// Works as an upsert over model.ExperienceLineDTO: an Id of 0 marks a new row, and any
        /// other Id must match a live row. Each line is committed separately, so if a later line's
        /// Id is not found, the NotFoundException surfaces after the earlier lines are already
        /// saved.
        /// </summary>
        public async Task<Experience> Create(ExperienceDTO model, string RiskUserName, string RiskUserMail, string MBPLink)
        {

            Experience Experience = new Experience();
            
            foreach (var item in model.ExperienceLineDTO)
            {
                // Built for every line but used only on the insert path; on the update path it is
                // replaced by the loaded row.
                Experience = new Experience
                {
                    CompanyId = item.CompanyId,
                    Type = item.Type,
                    ProjectName=item.ProjectName,
                    IsOwner = item.IsOwner,
                    ContractPrice = item.ContractPrice,
                    CompletionDate = item.CompletionDate,
                    City = item.City,
                    State = item.State,
                    Is_Company_Failed = item.Is_Company_Failed,
                    Company_Failed_Info = item.Company_Failed_Info,
                    Is_Officer_Failed = item.Is_Officer_Failed,
                    Officer_Failed_Info = item.Officer_Failed_Info,
                    IsDeleted = false,
                    CreatedDate = System.DateTime.Now,
                    UpdatedDate = System.DateTime.Now,
                    CreateUser = item.CreatedBy,
                    UpdatedUser = item.UpdatedBy
                };
                if (item.Id == 0)
                {
                    // Committing here gives the new row its generated Id, which the final lookup
                    // relies on when this is the last line.
                    _uow.Add(Experience);
                    await _uow.CommitAsync();
                }
                else
                {
                    // Soft-deleted rows are not found, so an Id pointing to one raises
                    // NotFoundException rather than restoring the row.
                    var UpdateExperience = GetQuery().FirstOrDefault(x => x.Id == item.Id);
                    if (UpdateExperience == null)
                    {
                        throw new NotFoundException("Experience Details not found");
                    }
                    // Keeps the variable pointing at the updated row so the final lookup returns
                    // it when this is the last line.
                    Experience = UpdateExperience;
                    // CompanyId and CreateUser keep their stored values; only the descriptive
                    // fields and the update audit fields change.
                    UpdateExperience.Type = item.Type;
                    UpdateExperience.ProjectName = item.ProjectName;
                    UpdateExperience.IsOwner = item.IsOwner;
                    UpdateExperience.ContractPrice = item.ContractPrice;
                    UpdateExperience.CompletionDate = item.CompletionDate;
                    UpdateExperience.City = item.City;
                    UpdateExperience.State = item.State;
                    UpdateExperience.Is_Company_Failed = item.Is_Company_Failed;
                    UpdateExperience.Company_Failed_Info = item.Company_Failed_Info;
                    UpdateExperience.Is_Officer_Failed = item.Is_Officer_Failed;
                    UpdateExperience.Officer_Failed_Info = item.Officer_Failed_Info;
                    UpdateExperience.IsDeleted = false;
                    UpdateExperience.UpdatedDate = System.DateTime.Now;
                    UpdateExperience.UpdatedUser = item.UpdatedBy;                    
                    await _uow.CommitAsync();
                }
            }

            // Returns the last line processed, re-read through GetQuery. With an empty line list
            // the loop never runs, and the lookup uses the Id of the unsaved placeholder created
            // above.
            return GetQuery().FirstOrDefault(x => x.Id == Experience.Id);
        }

        /// <summary>
        /// Changes only ProjectName plus UpdatedUser and UpdatedDate on one live row; every other
        /// stored field keeps its value.
        /// </summary>
        public async Task<Experience> Update(int id, ExperienceDTO model, string RiskUserName, string RiskUserMail, string MBPLink)
        {
            var Experience = GetQuery().FirstOrDefault(x => x.Id == id);

            if (Experience == null)
            {
                throw new NotFoundException("Experience Details not found");
            }
            Experience.ProjectName = model.ProjectName;
            Experience.UpdatedUser = model.UpdatedBy;
            Experience.UpdatedDate = System.DateTime.Now;
            _uow.Update(Experience);
            await _uow.CommitAsync();

            return Experience;
        }

        public async Task Delete(int id)
        {
            var Experience = GetQuery().FirstOrDefault(u => u.Id == id);

            if (Experience == null)
            {
                throw new NotFoundException("Experience Details not found");
            }

            if (Experience.IsDeleted)
                return;

            // Soft delete: the row remains stored, but GetQuery no longer returns it, so later
            // calls for this Id raise NotFoundException.
            Experience.IsDeleted = true;

            await _uow.CommitAsync();
        }
    }
}
