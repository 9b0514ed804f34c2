/*
 * Plain result holders: a success flag, and a generic subclass that also carries the value.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Model
{
    public class HttpCallResult
    {
        public bool IsSuccess { get; set; }
    }

    public class HttpCallResult<TResult> : HttpCallResult 
    {
        public TResult Result { get; set; }
    }
}
