/*
 * Short-circuits a marked action with 400 Bad Request, carrying the model-state errors, whenever
 * binding or validation failed.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Fenvovan.Filters
{
    public class ValidateModelAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (!context.ModelState.IsValid)
            {
                // Setting Result stops the action from running.
                context.Result = new BadRequestObjectResult(context.ModelState);
            }
        }
    }
}
