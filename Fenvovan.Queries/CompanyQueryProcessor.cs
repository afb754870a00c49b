/*
 * Creates, reads, updates and soft-deletes Company records through the unit of work. Every lookup
 * goes through GetQuery, so companies flagged IsDeleted behave as if they did not exist, and a
 * missing Id raises NotFoundException. Create trims the name and rejects one already held by a
 * live company. Update copies each listed field from the DTO as given.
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
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.Extensions.Configuration;
using System.Linq.Expressions;

namespace Fenvovan.Queries
{
    public class CompanyQueryProcessor : ICompanyQueryProcessor
    {
        private readonly IUnitOfWork _uow;
        public CompanyQueryProcessor(IUnitOfWork uow)
        {
            _uow = uow;
        }

        public IQueryable<Company> Get()
        {
            return GetQuery();
        }
        private IQueryable<Company> GetQuery()
        {
            // Soft-delete filter shared by every read and lookup in this class.
            return _uow.Query<Company>().Where(x => !x.IsDeleted);
        }


        /// <summary>
        /// Unlike the collection Get, this returns a single company and throws NotFoundException
        /// instead of returning null.
        /// </summary>
        public Company Get(int id)
        {
            var result = GetQuery().FirstOrDefault(x => x.Id == id);
            if (result == null)
            {
                throw new NotFoundException("Company Name not found");
            }
            return result;
        }

        public async Task<Company> Create(CompanyDTO model)
        {
            // Trimming happens before the duplicate check, so a name sent with leading or trailing
            // spaces is both compared and stored without them.
            string CompanyName = model.CompanyName.Trim();

            // Only live companies are checked, so a name held only by a soft-deleted company can
            // be taken again.
            if (GetQuery().Any(u => u.CompanyName == CompanyName))
            {
                // The exception is raised before anything is added, so nothing is saved for a
                // duplicate name.
                throw new BadRequestException("The Company Name is already in use");
            }

            // CreateUser and UpdatedUser are stored as empty strings, and both dates take the
            // server's local time.
            var Company = new Company
            {
                CompanyName = CompanyName,
                Country = model.Country,
                Address1 = model.Address1,
                Address2 = model.Address2,
                City = model.City,
                State = model.State,
                Zipcode = model.Zipcode,
                FirstName = model.FirstName,
                LastName = model.LastName,
                Email = model.Email,
                Phone = model.Phone,
                Mobile = model.Mobile,
                Fax = model.Fax,
                Title = model.Title,
                Primary_Function = model.Primary_Function,
                Nonunion_Shop = model.Nonunion_Shop,
                Union_Shop = model.Union_Shop,
                Prevailing_Wage = model.Prevailing_Wage,
                Do_Not_Share = model.Do_Not_Share,
                Certification = model.Certification,
                Trades = model.Trades,
                Service_Area = model.Service_Area,
                IsDeleted = false,
                CreatedDate = System.DateTime.Now,
                UpdatedDate = System.DateTime.Now,
                CreateUser = "",
                UpdatedUser = ""
            };

            _uow.Add(Company);
            await _uow.CommitAsync();

            return Company;


        }

        public async Task<Company> Update(int id, CompanyDTO model)
        {
            var company = GetQuery().FirstOrDefault(x => x.Id == id);

            if (company == null)
            {
                throw new NotFoundException("Company is not found");
            }
            // Unlike Create, the name is stored exactly as sent, with no trim and no uniqueness
            // check against other companies.
            company.CompanyName = model.CompanyName;
            company.Country = model.Country;
            company.Address1 = model.Address1;
            company.Address2 = model.Address2;
            company.City = model.City;
            company.State = model.State;
            company.Zipcode = model.Zipcode;
            company.FirstName = model.FirstName;
            company.LastName = model.LastName;
            company.Email = model.Email;
            company.Phone = model.Phone;
            company.Mobile = model.Mobile;
            company.Fax = model.Fax;
            company.Title = model.Title;
            company.Primary_Function = model.Primary_Function;
            company.Nonunion_Shop = model.Nonunion_Shop;
            company.Union_Shop = model.Union_Shop;
            company.Prevailing_Wage = model.Prevailing_Wage;
            company.Do_Not_Share = model.Do_Not_Share;
            company.Certification = model.Certification;
            company.Trades = model.Trades;
            company.Service_Area = model.Service_Area;
            company.IsDeleted = false;
            company.UpdatedDate = System.DateTime.Now;
            // The updating user is not taken from the DTO; it is always stored as an empty string.
            company.UpdatedUser = "";
            _uow.Update(company);
            await _uow.CommitAsync();

            return company;
        }

        public async Task Delete(int id)
        {
            var company = GetQuery().FirstOrDefault(u => u.Id == id);

            if (company == null)
            {
                throw new NotFoundException("Company is not found");
            }

            if (company.IsDeleted)
                return;

            // Soft delete only: the row stays in the table. Afterwards, Get(id), Update and Delete
            // for this Id all raise NotFoundException, because GetQuery filters the row out.
            company.IsDeleted = true;

            await _uow.CommitAsync();
        }

    }
}
