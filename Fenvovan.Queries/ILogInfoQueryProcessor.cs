/*
 * Declares reads of Loginfo by company, tax id and vendor id, and adding an entry from a
 * LoginfoDTO.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// The login log.
    /// </summary>
    public interface ILogInfoQueryProcessor
    {
        IList<Loginfo> Get(string Company, string TaxId, string VendorID);
        Task Create(Api.Models.LoginfoDTO model);
    }
}
