/*
 * Runs after an action. When the action returns an IQueryable and threw no exception, it replaces
 * the result with a paged DataResult, reading skip and take from the query string. Any other
 * result passes through unchanged.
 */
using Fenvovan.Api.Models.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Linq;
using System.Reflection;

namespace Fenvovan.Filters
{
    /// <summary>
    /// Wraps an IQueryable result into a DataResult: Total counts every row, Data holds the page that the
    /// optional skip and take of the query string ask for.
    /// </summary>
    public class QueryableResultAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(ActionExecutedContext context)
        {
            if (context.Exception == null && context.Result is ObjectResult result && result.Value is IQueryable query)
            {
                var queryString = context.HttpContext.Request.Query;
                // A missing or non-numeric value becomes null, and that paging step is then left
                // out.
                int? skip = int.TryParse(queryString["skip"], out var s) ? s : null;
                int? take = int.TryParse(queryString["take"], out var t) ? t : null;
                // ToDataResult is generic, and the element type is only known at run time, so the
                // method is closed over it by reflection.
                var toDataResult = typeof(QueryableResultAttribute).GetMethod(nameof(ToDataResult), BindingFlags.NonPublic | BindingFlags.Static)
                    .MakeGenericMethod(query.ElementType);
                result.Value = toDataResult.Invoke(null, new object[] { query, skip, take });
                result.DeclaredType = typeof(DataResult);
            }
        }

        private static DataResult ToDataResult<T>(IQueryable<T> query, int? skip, int? take)
        {
            // Counted before paging. With 45 rows, skip=20 and take=10, Total is 45 and Data holds
            // rows 21 to 30.
            var total = query.Count();
            if (skip.HasValue) query = query.Skip(skip.Value);
            if (take.HasValue) query = query.Take(take.Value);
            return new DataResult { Data = query.ToArray(), Total = total };
        }
    }
}
