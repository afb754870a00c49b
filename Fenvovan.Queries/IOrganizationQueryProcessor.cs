/*
 * Declares Organization reads by id or by vendor and tax id, list and status reads, risk rows, two
 * count DTOs, create, update, delete, and a status update that takes ten extra strings.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Organization profiles, their section states, the status workflow and the dashboard counts.
    /// </summary>
    public interface IOrganizationQueryProcessor
    {
        IQueryable<Organization> Get();
        IQueryable<Organization> Get(int id);
        /// <summary>
        /// Overloads by arity: two ints return one Organization, while one int returns a query.
        /// </summary>
        Organization Get(int vendorid, int taxid);
        IList<Organization> GetScreenStatus(int id);
        IEnumerable<Organization> GetStatus(int id);
        IQueryable<Organization> GetRecords(string usertype);
        IQueryable<Risk> GetRisk(int id);
        Task<RoleResultDTO> GetCount();
        Task<DashboardResultDTO> GetDashboardCount();
        Task<Organization> Create(OrganizationDTO model);
        Task<Organization> Update(int id, OrganizationDTO model);
        /// <summary>
        /// All ten trailing arguments are positional strings, so their order must match this list
        /// exactly or values are silently swapped.
        /// </summary>
        Task<Organization> UpdateStatus(int id, OrganizationDTO model, string RiskUserName, string RiskUserMail, string RiskUserName2, string RiskUserMail2,
            string OperationName, string OperationEmail, string SafetyUserName, string SafetyUserMail, string MBPLink);
        Task Delete(int id);
    }
}
