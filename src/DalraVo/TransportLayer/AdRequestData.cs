/*
 * Keeps an ad request's status together with the Coroutine handle running the request, which
 * StopCoroutine accepts.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    public class AdRequestData
    {
        public AdRequestStatus requestStatus;

        public Coroutine requestRoutine;

        public AdRequestData(AdRequestStatus requestStatus, Coroutine requestRoutine)
        {
            this.requestStatus = requestStatus;
            this.requestRoutine = requestRoutine;
        }
    }
}
