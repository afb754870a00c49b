/*
 * Passes each IAutoMapper call straight to AutoMapper's IMapper. Only the queryable overload goes
 * through ProjectTo instead of Map.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovan.Maps
{
    public class AutoMapperAdapter : IAutoMapper
    {
        private readonly IMapper _mapper;

        public AutoMapperAdapter(IMapper mapper)
        {
            _mapper = mapper;
        }

        public IQueryable<TDestination> Map<TSource, TDestination>(IQueryable<TSource> source)
        {
            // ProjectTo turns the configured map into a Select expression, so only the DTO's
            // columns are read.
            return source.ProjectTo<TDestination>(_mapper.ConfigurationProvider);
        }

        public IList<TDestination> Map<TSource, TDestination>(IEnumerable<TSource> source)
        {
            return _mapper.Map<IEnumerable<TSource>, List<TDestination>>(source);
        }

        public TDestination Map<TDestination>(object source)
        {
            return _mapper.Map<TDestination>(source);
        }

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination)
        {
            // Copies onto the given destination and returns that same object.
            return _mapper.Map(source, destination);
        }
    }
}
