/*
 * Gives list, single, create, update and soft-delete access to Project records through the unit of
 * work. Every method builds on GetQuery, so soft-deleted projects are invisible to reads, updates
 * and deletes alike. Lookups by Id and the duplicate-name check in Create throw NotFoundException
 * or BadRequestException on failure.
 */
using Fenvovan.Data.Access.DAL;
using Fenvovan.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fenvovan.Api.Models;
using Fenvovan.Api.Common.Exceptions;

namespace Fenvovan.Queries
{
    public class ProjectQueryProcessor : IProjectQueryProcessor
    {
        #region Property
        private readonly IUnitOfWork _uow;
        #endregion

        #region Constructor
        public ProjectQueryProcessor(IUnitOfWork uow)
        {
            _uow = uow;
        }
        #endregion

        #region Database Operations
        /// <summary>
        ///  Get List
        /// </summary>
        /// <returns></returns>
        public IQueryable<Project> Get()
        {
            return GetQuery();
        }

        /// <summary>
        /// Get Query
        /// </summary>
        /// <returns></returns>
        private IQueryable<Project> GetQuery()
        {
            // Shared base query; any row with IsDeleted set is excluded from every operation
            // below.
            return _uow.Query<Project>().Where(x => !x.IsDeleted);
        }

        /// <summary>
        /// Get 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Project Get(int id)
        {
            // Unlike the other Get methods in this document, this one matches the record Id and
            // throws NotFoundException instead of returning null.
            var project = GetQuery().FirstOrDefault(x => x.Id == id);
            if (project == null)
            {
                throw new NotFoundException("Project is not found");
            }
            return project;
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<Project> Create(ProjectDTO model)
        {
            // The name is trimmed before both the uniqueness check and storage, so " Alpha " is
            // stored as "Alpha" and collides with an existing "Alpha".
            var projectName = model.ProjectName.Trim();
            // Only non-deleted projects are checked, so a name used by a soft-deleted project can
            // be taken again.
            var checkEntry = GetQuery().Any(u => u.ProjectName == projectName);
            if (checkEntry)
            {
                throw new BadRequestException("The projectName is already in use");
            }
            var project = new Project
            {
                ProjectName = projectName,
                StartDate = model.StartDate,
                EndDate = model.EndDate,
                BidStartDate = model.BidStartDate,
                BidEndDate = model.BidEndDate,
                Country = model.Country,
                State = model.State,
                Standing = model.Standing,
                Trade = model.Trade,
                IsDeleted = false,
                CreatedDate = DateTime.Now,
                UpdatedDate = DateTime.Now,
                CreateUser = model.CreatedBy,
                UpdatedUser = model.UpdatedBy
            };
            _uow.Add(project);
            // After the commit the returned project holds the values just stored, with CreatedDate
            // equal to UpdatedDate.
            await _uow.CommitAsync();
            return project;
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<Project> Update(int id, ProjectDTO model)
        {
            var project = GetQuery().FirstOrDefault(x => x.Id == id);
            if (project is null)
            {
                throw new NotFoundException("Project is not found");
            }
            // Every editable field is overwritten from the DTO; IsDeleted, CreatedDate and
            // CreateUser are left unchanged.
            project.ProjectName = model.ProjectName;
            project.StartDate = model.StartDate;
            project.EndDate = model.EndDate;
            project.BidStartDate = model.BidStartDate;
            project.BidEndDate = model.BidEndDate;
            project.Country = model.Country;
            project.State = model.State;
            project.Standing = model.Standing;
            project.Trade = model.Trade;
            project.UpdatedDate = DateTime.Now;
            project.UpdatedUser = model.UpdatedBy;
            _uow.Update(project);
            await _uow.CommitAsync();
            return project;
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task Delete(int id)
        {
            // Soft-deleted projects are filtered out here, so a repeated Delete of the same id
            // throws NotFoundException.
            var project = GetQuery().FirstOrDefault(u => u.Id == id);
            if (project is null)
            {
                throw new NotFoundException("Project is not found");
            }

            if (project.IsDeleted == true)
                return;

            // Soft delete: the row remains stored and is only hidden from GetQuery.
            project.IsDeleted = true;

            await _uow.CommitAsync();
        }
        #endregion
    }
}
