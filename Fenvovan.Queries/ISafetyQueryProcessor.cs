/*
 * Declares the Safety store operations; create and update also take five strings that
 * SafetyController reads from configuration.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// The safety section.
    /// </summary>
    public interface ISafetyQueryProcessor
    {
        IQueryable<Safety> Get();
        IQueryable<Safety> Get(int id);
        /// <summary>
        /// The five strings are positional and must follow this order: safety name, safety mail,
        /// risk name, risk mail, link.
        /// </summary>
        Task<Safety> Create(SafetyDTO model, string SafetyUserName, string SafetyUserMail, string RiskUserName, string RiskUserMail, string MBPLink);
        Task<Safety> Update(int id, SafetyDTO model, string SafetyUserName, string SafetyUserMail, string RiskUserName, string RiskUserMail, string MBPLink);
        Task Delete(int id);
    }
}
