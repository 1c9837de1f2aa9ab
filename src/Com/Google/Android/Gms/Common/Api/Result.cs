using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    // Summary:
    //     Wrapper class for com.google.android.gms.common.api.Result
    public interface Result
    {
        // Summary:
        //     Retrieves the Status of the task.
        Status getStatus();
    }
    // Summary:
    //     Wrapper class for com.google.android.gms.common.api.ResultCallback
    public interface ResultCallback<R> where R : Result
    {
        /// <summary>
        /// Called with the finished result. R must implement Result, so its Status can always be
        /// read.
        /// </summary>
        void onResult(R arg_Result_1);
    }
}
