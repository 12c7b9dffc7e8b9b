/*
 * Declares a single callback that receives a result of type R, which must implement Result.
 */
#pragma warning disable 1591

using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Stub for ResultCallback
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {

        void onResult(R arg_Result_1);
    }
}
