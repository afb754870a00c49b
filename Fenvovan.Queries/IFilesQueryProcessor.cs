/*
 * Declares the Files store operations, where a single lookup needs both an id and a screen type.
 */
using Fenvovan.Api.Models;
using Fenvovan.Data.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    /// <summary>
    /// Stored uploads of the organization.
    /// </summary>
    public interface IFilesQueryProcessor
    {
        IQueryable<Files> Get();
        /// <summary>
        /// Returns a query rather than one row, so it can yield zero or many Files.
        /// </summary>
        IQueryable<Files> Get(int id, string Screen_Type);
        Task<Files> Create(FilesDTO model);
        Task<Files> Update(int id, FilesDTO model);
        Task Delete(int id);
    }
}
