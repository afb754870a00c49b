/*
 * Creates, updates, reads and hard-deletes InterimReview records through the unit of work. Create
 * and Update both go through mapInterim, which copies the DTO fields onto a new or stored record.
 * It uses an Id of zero to recognise a record that has not been saved yet, so values set at
 * creation are kept on later updates.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace Fenvovan.Queries
{
    public class InterimReviewQueryProcessor : IInterimReviewQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        public IConfiguration Configuration { get; }
        FenvovanContext _context;
        public InterimReviewQueryProcessor(IUnitOfWork uow, IHostingEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor, FenvovanContext context)
        {
            _uow = uow;
            _hostingEnvironment = hostingEnvironment;
            _httpContextAccessor = httpContextAccessor;
            _context = context;
        }
        public async Task<InterimReview> Create(Api.Models.InterimDTO model)
        {
            var interimReview = mapInterim(model);
            _uow.Add(interimReview);
            await _uow.CommitAsync();
            return interimReview;
        }

        /// <summary>
        /// With no record passed, the DTO is mapped onto a new one. Cancelled and IsDeleted are
        /// reset to false on every call, so an update clears them too. CreateUser, CreatedDate and
        /// InterimStartDate are set only while Id is 0, that is, before the first commit.
        /// </summary>
        private InterimReview mapInterim(Api.Models.InterimDTO model, InterimReview interimReview = null)
        {
            interimReview = interimReview ?? new InterimReview();
            var org = _uow.Query<Organization>().FirstOrDefault(s => s.Id == model.CompanyID);
            interimReview.Cancelled = false;
            interimReview.CompanyId = model.CompanyID;
            interimReview.VendorId = model.VendorId;
            interimReview.TaxId = model.TaxId;
            interimReview.CreateUser = interimReview.Id == 0 ? model.ModifiedBy : interimReview.CreateUser;
            interimReview.UpdatedUser = model.ModifiedBy;
            interimReview.IsDeleted = false;
            interimReview.CreatedDate = interimReview.Id == 0 ? DateTime.Now : interimReview.CreatedDate;
            interimReview.UpdatedDate = DateTime.Now;
            interimReview.InterimStartDate = interimReview.Id == 0 ? DateTime.Now : interimReview.InterimStartDate;
            return interimReview;
        }
        public async Task Delete(int id)
        {
            // The row is removed outright, and an unknown id is a silent no-op.
            var interimReview = _uow.Query<InterimReview>().FirstOrDefault(s => s.Id == id);
            if (interimReview != null)
            {
                _uow.Remove(interimReview);
                await _uow.CommitAsync();
            }
        }


        public IQueryable<InterimReview> Get()
        {
            // Neither Get applies an IsDeleted filter.
            return _uow.Query<InterimReview>();
        }

        public IQueryable<InterimReview> Get(int id)
        {
            return _uow.Query<InterimReview>().Where(s => s.Id == id);
        }

        public async Task<InterimReview> Update(int id, Api.Models.InterimDTO model)
        {
            // When no record has this id, null is returned instead of an exception being thrown.
            var interimReview = _uow.Query<InterimReview>().FirstOrDefault(s => s.Id == id);
            if (interimReview != null)
            {
                interimReview = mapInterim(model, interimReview);
                _uow.Update(interimReview);
                await _uow.CommitAsync();
            }
            return interimReview;
        }
    }
}
