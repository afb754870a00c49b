using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.Maps
{
    /// <summary>
    /// The mapping calls the controllers make: a query is projected, so it still runs in the database;
    /// a list maps to a list; one object maps to a new object or into an existing one.
    /// </summary>
    public interface IAutoMapper
    {
        IQueryable<TDestination> Map<TSource, TDestination>(IQueryable<TSource> source);
        IList<TDestination> Map<TSource, TDestination>(IEnumerable<TSource> source);
        TDestination Map<TDestination>(object source);
        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }
}
