/*
 * Action filter attribute that overrides nothing, so it keeps the base class's empty hooks.
 */
using Microsoft.AspNetCore.Mvc.Filters;

namespace Fenvovan.Filters
{
    public class UnitOfWorkFilterAttribute : ActionFilterAttribute
    {
        public UnitOfWorkFilterAttribute() { }
    }
}
