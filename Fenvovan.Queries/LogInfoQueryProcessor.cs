/*
 * Stores and reads login log entries, hiding soft-deleted rows from every read.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Fenvovan.Queries
{
    public class LogInfoQueryProcessor : ILogInfoQueryProcessor
    {
        private readonly IUnitOfWork _uow;

        public LogInfoQueryProcessor(IUnitOfWork uow)
        {
            _uow = uow;
        }
        public IQueryable<Loginfo> Get()
        {
            return GetQuery();

        }

        private IQueryable<Loginfo> GetQuery()
        {

            return _uow.Query<Loginfo>().Where(x => !x.IsDeleted);

        }

        public IList<Loginfo> Get(string Company, string TaxId, string VendorID)
        {
            // TaxId and VendorID must match exactly, while a null or empty Company matches any
            // company.
            var query = GetQuery().Where(x => x.TaxId == TaxId && x.VendorID == VendorID && (string.IsNullOrEmpty(Company) || x.Company == Company));
            // At most the five newest entries are returned, newest first; seven matches, for
            // example, yield the latest five.
            return query.OrderByDescending(a => a.CreatedDate).Take(5).ToList();
        }

        public async Task Create(Api.Models.LoginfoDTO model)
        {
            // The creation and update stamps hold the same local time, and type and user are
            // copied from the DTO unchanged.
            var loginInfo = new Loginfo
            {
                IsDeleted = false,
                CreatedDate = DateTime.Now,
                UpdatedDate = DateTime.Now,
                CreateUser = model.CreateUser,
                UpdatedUser = model.UpdatedUser,
                type = model.type,
                user = model.user,
                Company = model.Company,
                TaxId = model.TaxId,
                VendorID = model.VendorID
            };

            _uow.Add(loginInfo);
            await _uow.CommitAsync();

        }
    }
}
