/*
 * Pairs a payload with an integer Total, either as a typed array or as a plain object.
 */
namespace Fenvovan.Api.Models.Common
{
    public class DataResult<T>
    {
        public T[] Data { get; set; }
        public int Total { get; set; }
       
    }

    public class DataResult
    {
        public object Data { get; set; }
        public int Total { get; set; }

    }
}
