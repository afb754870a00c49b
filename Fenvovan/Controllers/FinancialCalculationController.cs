/*
 * Serves a company's yearly and interim financial statements and saves them, using the financial
 * calculation query processor for storage and the mapper to turn entities into DTOs. The statement
 * and interim endpoints each load up to four statements and pass them to generateFiscalYears. That
 * method returns a fixed set of rows counting back from the latest year end and fills missing
 * years with placeholder rows. Post creates or updates depending on whether a record already
 * matches the id, company and year. PostInterim marks the request as interim and then calls Post.
 */
using Fenvovan.Api.Common.Email;
using Fenvovan.Api.Models;
using Fenvovan.Filters;
using Fenvovan.Maps;
using Fenvovan.Queries;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Generic;

namespace Fenvovan.Controllers
{
    [Route("api/[controller]")]
    [Authorize]
    [ApiController]
    public class FinancialCalculationController : Controller
    {
        private readonly IFinancialCalculationQueryProcessor _query;
        private readonly IAutoMapper _mapper;
        public IConfiguration _Configuration { get; }
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly ISummaryQueryProcessor _summaryQueryProcessor;
        public FinancialCalculationController(IFinancialCalculationQueryProcessor query, 
            IAutoMapper mapper,
            IConfiguration configuration, IWebHostEnvironment hostingEnvironment, ISummaryQueryProcessor summaryQueryProcessor)
        {
            _query = query;
            _mapper = mapper;
            _Configuration = configuration;
            _hostingEnvironment = hostingEnvironment;
            _summaryQueryProcessor = summaryQueryProcessor;
        }

        [HttpGet]
        [QueryableResult]
        public IQueryable<FinancialCalculationDTO> Get()
        {
            var Records = _query.Get();
            return _mapper.Map<Data.Model.FinancialCalculation, FinancialCalculationDTO>(Records);
        }

        [HttpGet("statement/{id}")]
        public IQueryable<FinancialCalculationDTO> GetStatementByCompanyId(int id)
        {
            // Take(4) keeps the first four rows in the order the query processor returns them. The
            // second argument is 0 here, while the interim endpoint uses 1 to fetch its extra
            // statement.
            var Records = _query.GetFinancialStatementByCompanyId(id, 0).Take(4).ToList();
            var Datas = generateFiscalYears(Records, id);
            return Datas.AsQueryable();
        }
        /// <summary>
        /// Returns an optional "Interim" row first, then exactly four yearly rows. If the latest
        /// year end is in year Y, the rows cover Y, Y-1, Y-2 and Y-3, labelled "Last Year", "1
        /// Years ago", "2 Years ago" and "3 Years ago". Rows from model are changed in place and
        /// put in the returned list; years outside the window are dropped.
        /// </summary>
        private List<FinancialCalculationDTO> generateFiscalYears(List<FinancialCalculationDTO> model, int id, bool isInterim = false)
        {
            var prequalificationExpiryDate = _summaryQueryProcessor.Get(id).OrderByDescending(a => a.PrequalificationExpiryDate).FirstOrDefault();
            // The anchor year comes from the first row of a fresh query, not from model. When the
            // company has no statements, the anchor falls back to the previous calendar year.
            var financial = _query.GetFinancialStatementByCompanyId(id, 0).FirstOrDefault();
            var currentYear = DateTime.Now.Year - 1;

            if (financial != null)
            {
                currentYear = financial.FinancialYearEndDate.Year;
            }

            var finData = new List<FinancialCalculationDTO>();
            if (isInterim)
            {
                // Only the first interim row in model is used; any others are ignored.
                var yearData = model.FirstOrDefault(s => s.IsInterim);
                if (yearData == null)
                {
                    finData.Add(new FinancialCalculationDTO { YearStr = "Interim", isDataAvailable = false });
                }
                else
                {

                    yearData.YearStr = "Interim";
                    yearData.isDataAvailable = true;
                    finData.Add(yearData);
                }
            }
            // Runs four times, for i from currentYear down to currentYear - 3.
            for (int i = currentYear; currentYear - 4 < i; i--)
            {
                // Matches on the calendar year of the year end date and skips interim rows, so
                // when two statements share a year the first one wins.
                var yearData = model.FirstOrDefault(s => s.FinancialYearEndDate.Year == i && !s.IsInterim);
                var difference = currentYear - i;
                var lbl = difference == 0 ? "Last Year" : $"{difference} Years ago";
                if (yearData == null)
                {

                    // The placeholder keeps the slot so the caller always gets one row per year,
                    // even when there is no data.
                    var emptyData = new FinancialCalculationDTO() { YearStr = lbl, isDataAvailable = false };
                    finData.Add(emptyData);
                    continue;
                }
                yearData.YearStr = lbl;
                finData.Add(yearData);
            }
            return finData;
        }
        [HttpGet("interim/{id}")]
        public IQueryable<FinancialCalculationDTO> GetInterimStatementByCompanyId(int id)
        {
            var Records = _query.GetFinancialStatementByCompanyId(id, 0).Take(4).ToList();
            // The interim statement is added to the list so generateFiscalYears can find it
            // through its IsInterim flag.
            var interimStatement = _query.GetFinancialStatementByCompanyId(id, 1).FirstOrDefault();
            if (interimStatement != null) Records.Add(interimStatement);
            var Datas = generateFiscalYears(Records, id, true);
            return Datas.AsQueryable();
        }

        [HttpGet("cancelinterim/{id}")]
        public async Task<ActionResult> CancelInterimReview(int id)
        {
            var item = await _query.InterimUpdate(id);
            return Ok(item);
        }
        [HttpPost]
        public async Task<FinancialCalculationDTO> Post([FromBody] FinancialCalculationDTO requestModel)
        {
            // CompanyId must have a value, because .Value on an empty nullable throws
            // InvalidOperationException. The match uses the id, the company and the year of the
            // year end date.
            var item = _query.Get(requestModel.Id, requestModel.CompanyId.Value, requestModel.FinancialYearEndDate.Year).FirstOrDefault();
            if (item == null)
            {
                item = await _query.Create(requestModel);
            }
            else
            {
                // Updates the stored record's Id, which can differ from the Id in the request.
                item = await _query.Update(item.Id, requestModel);
            }
            var model = _mapper.Map<FinancialCalculationDTO>(item);
            return model;
        }
        [HttpPost("interim")]
        public async Task<FinancialCalculationDTO> PostInterim([FromBody] FinancialCalculationDTO requestModel)
        {
            // Setting the flag before calling Post means both the lookup and the create or update
            // see the record as interim.
            requestModel.IsInterim = true;
            return await Post(requestModel);
        }

        [HttpPut("{id}")]
        public async Task<FinancialCalculationDTO> Put(int id, [FromBody] FinancialCalculationDTO requestModel)
        {
            if (requestModel.FinancialGrade != null)
            {
                // The grade is upper-cased before saving, so "b" is stored as "B".
                requestModel.FinancialGrade = (requestModel.FinancialGrade).ToUpper();
            }
            var item = await _query.Update(id, requestModel);
            var model = _mapper.Map<FinancialCalculationDTO>(item);
            return model;
        }

        [HttpDelete("{id}")]
        public async Task Delete(int id)
        {
            await _query.Delete(id);
        }
    }
}
